/*
 * Page kinds stored in PageModel.PageType, where HomePage is also the initial value.
 */
namespace TorlaVex.Tool.Enums
{
    public enum PageType
    {
        HomePage,

        ReadingEditor,

        FileConverter,
    }
}
