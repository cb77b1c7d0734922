/*
 * Keeps the MainWindow passed to its primary constructor; the parameterless constructor passes
 * null, and both methods have empty bodies.
 */
using System.Collections.Generic;
using System.Runtime.Versioning;

namespace SelvaTro;

[SupportedOSPlatform("windows7.0")]
internal sealed class MainWindowVP(MainWindow mainWindow)
{
    private readonly MainWindow host = mainWindow;

    List<string> ListA = [];

    public MainWindowVP() : this(mainWindow: null!)
    {
    }

    public void ttaa()
    {
    }

    void tempA()
    {
    }
}
