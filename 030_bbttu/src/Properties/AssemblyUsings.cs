// Assembly-wide usings and test access for the terminal library.
global using JetBrains.Annotations;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("CaldeRia.Tests.Net48")]
