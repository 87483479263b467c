/*
 * Capability bits that combine by OR.
 */
using System;

#pragma warning disable 1591
namespace bbttu;

[Flags]
enum TransferCapabilities
{
    File = 1,

    FileList = 2,

    Directory = 4,

    DirectoryTree = 8,

    Resume = 16,

    Data = 32,

    Descriptions = 64,

    /// <summary>
    /// Default is 111, every listed bit except Resume (16).
    /// </summary>
    Default = File | FileList | Directory | DirectoryTree | Data | Descriptions,
}
