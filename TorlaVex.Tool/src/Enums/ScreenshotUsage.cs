/*
 * Purposes a screenshot can serve, with None as the zero default value.
 */
namespace TorlaVex.Tool.Enums
{
    public enum ScreenshotUsage
    {
        None,

        ScreenshotComparison,

        ScreenshotOcrString,

        ScreenshotOcrTable,

        ScreenshotOcrTranslate,
    }
}
