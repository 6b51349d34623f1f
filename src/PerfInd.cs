/*
 * Declares three option enumerations whose values count from zero in declaration order.
 */
namespace ModelTester
{
    public enum TransType
    {
        TYPE_M,
        TYPE_D,
        TYPE_DC,
        TYPE_C
    }

    public enum IsolClass
    {
        ClassA,
        ClassE,
        ClassB,
        ClassF,
        ClassH
    }

    public enum LoadMode
    {
        Nominal,
        Overload
    }
}
