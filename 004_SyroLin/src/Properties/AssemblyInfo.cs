using System.Reflection;
using System.Runtime.InteropServices;

// The About box and the window title read these.
[assembly: AssemblyTitle("SyroLin")]
[assembly: AssemblyDescription("Configures portable gas detectors over an infrared link")]
[assembly: AssemblyProduct("SyroLin")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
