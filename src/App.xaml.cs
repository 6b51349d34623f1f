using System.Windows;

namespace ModelTester;

public partial class App : Application
{
}
