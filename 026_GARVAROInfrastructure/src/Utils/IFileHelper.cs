using System.Collections.Generic;
using System.IO;

namespace GARVARO.Infrastructure.Utils
{
    public interface IFileHelper
    {
        int ReadAllInt(string path);

        string ReadAllText(string path);

        bool WriteAllInt(string path, int content);

        bool WriteAllText(string path, string contents);
    }

    public interface IDirectoryHelper
    {
        IEnumerable<DirectoryInfo> GetDirectories(string path);

        IEnumerable<DirectoryInfo> GetDirectories(string path, string searchPattern);
    }
}
