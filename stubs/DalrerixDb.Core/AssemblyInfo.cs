// Stand-in for DalrerixDb.Core.dll: empty but for the file version that DatabaseVersion.CorrectDbVersion compares with the version row.
using System.Reflection;

[assembly: AssemblyFileVersion("1.2.3.4")]
