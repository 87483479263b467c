using System.Runtime.InteropServices;

namespace CaldeRia.Service.Platform.Linux
{
    public static class Chmod
    {
      #region C-Library Constants

      public const int S_IRUSR = 0x100; // user has read permission
      public const int S_IWUSR = 0x80;	// user has write permission
      public const int S_IXUSR = 0x40;	// user has execute permission
      /// <summary>
      /// 448 is octal 0700, the sum 0x100 + 0x80 + 0x40.
      /// </summary>
      public const int S_IRWXU = 448;	// union S_IRUSR, S_IWUSR and S_IXUSR	user (file owner) has read, write and execute permission

      public const int S_IRGRP = 0x20;	// group has read permission
      public const int S_IWGRP = 0x10;	// group has write permission
      public const int S_IXGRP = 0x8;	// group has execute permission
      public const int S_IRWXG = 0x38;	// union S_IRGRP, S_IWGRP and S_IXGRP		group has read, write and execute permission

      public const int S_IROTH = 0x4;	// others have read permission
      public const int S_IWOTH = 0x2;	// others have write permission
      public const int S_IXOTH = 0x1;	// others have execute permission
      public const int S_IRWXO = 0x7;	// union S_IROTH, S_IWOTH and S_IXOTH	others have read, write and execute permission

      #endregion

      /// <summary>
      /// Resolved from the C library at run time; SetLastError keeps errno readable through
      /// Marshal.GetLastWin32Error after a failure.
      /// </summary>
      [DllImport("libc", EntryPoint = "chmod", SetLastError = true)]
      static extern int chmod(string pathname, int mode);

      /// <summary>
      /// Returns chmod's result, 0 on success, or -1 when the native call throws, such as when the
      /// library cannot be loaded.
      /// </summary>
      public static int TrySet(string filename, int mode)
      {
        try
        {
          return chmod(filename, mode);
        }

        catch 
        {
          // ignore
        }

        return -1;
      }
    }
}
