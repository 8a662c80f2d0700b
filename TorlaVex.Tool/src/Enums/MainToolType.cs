/*
 * Top-level tool choices, with HomePage as the zero default value.
 */
namespace TorlaVex.Tool.Enums
{
    public enum MainToolType
    {
        HomePage,

        ReadingEditor,

        FormatConverter,
    }
}
