/*
 * Serializable data describing a release: its version, the version it requires, date and info
 * text, plus the list of files with their URL, hash and size.
 */
using System;
using System.Collections.Generic;

namespace GARVARO.Infrastructure.ReleaseManagement
{
    [Serializable()]
    public class FileRelease
    {
        public string URL { get; set; }
        public string Hash { get; set; }
        public long FileSize { get; set; }
    }
    //************************************************************
    [Serializable()]
    public class ReleaseData
    {
        public string Version { get; set; }
        public string RequiresVersion { get; set; }
        public string ReleaseDate { get; set; }
        public string Info { get; set; }
        public List<FileRelease> FileList = new List<FileRelease>();
    }
}
