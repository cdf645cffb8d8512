/*
 * Integer ids for the input actions: four for UI navigation and two for bug reporting, numbered 0
 * to 5.
 */
namespace RewiredConsts
{
    /// <summary>The game's Rewired action ids.</summary>
    public static class Actions
    {
        public const int UIHorizontal = 0;
        public const int UIVertical = 1;
        public const int UISubmit = 2;
        public const int UICancel = 3;
        public const int ToggleBugReport = 4;
        public const int ReportBug = 5;
    }
}
