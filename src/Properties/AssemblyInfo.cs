using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("DbBuilder")]
[assembly: AssemblyDescription("Database Builder Application")]
[assembly: AssemblyCompany("Example Systems S.p.A. - Example City")]
[assembly: AssemblyProduct("GARTATRO - Integrated Infomobility Platform")]
[assembly: AssemblyCopyright("Copyright © 1997 - 2013")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.10.0.0")]
[assembly: AssemblyFileVersion("1.10.0.0")]
