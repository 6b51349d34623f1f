/*
 * Declares parity and stop-bit options as zero-based enumerations.
 */
namespace ModelTester
{
    public enum Parity
    {
        None,
        Even,
        Odd,
        Mark,
        Space
    }
    public enum StopBits
    {
        One,
        Two
    }
}
