// STAND-IN for the BugTrap crash reporter, which no registry serves and which sends its reports to
// a support server. It only keeps the settings the wizard makes; it reports nothing.
using System;

namespace IntelleSoft.BugTrap
{
    [Flags]
    public enum FlagsType
    {
        None = 0,
        DetailedMode = 1,
        EditMail = 2,
        AttachReport = 4,
        ScreenCapture = 8,
        NativeInfo = 16
    }

    public enum ReportFormatType
    {
        Xml
    }

    public enum MinidumpType
    {
        WithPrivateReadWriteMemory
    }

    public static class ExceptionHandler
    {
        public static string AppName { get; set; }
        public static FlagsType Flags { get; set; }
        public static ReportFormatType ReportFormat { get; set; }
        public static MinidumpType DumpType { get; set; }
        public static string SupportEMail { get; set; }
        public static string SupportURL { get; set; }
        public static string SupportHost { get; set; }
        public static short SupportPort { get; set; }
    }
}
