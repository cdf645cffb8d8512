/*
 * Tags for log lines; the enum name itself is printed, as in "[UI]".
 */
namespace WelroRix.Unity
{
    public enum LogPrefix
    {
        UI
    }
}
