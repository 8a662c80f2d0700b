/*
 * Plain holder for a page's content and its PageType, starting with null content and HomePage; its
 * setters only assign, so no change notifications are raised.
 */
using System;
using TorlaVex.Tool.Enums;

namespace TorlaVex.Tool.Model
{
    public class PageModel
    {
        private String? _pageContent;

        private PageType _pageType = PageType.HomePage;

        public string? PageContent
        {
            get
            {
                return _pageContent;
            }
            set
            {
                _pageContent = value;
            }
        }

        public PageType PageType
        {
            get
            {
                return _pageType;
            }
            set
            {
                _pageType = value;
            }
        }
    }
}
