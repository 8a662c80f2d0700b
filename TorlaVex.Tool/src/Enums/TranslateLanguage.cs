namespace TorlaVex.Tool.Enums
{
    /// <summary>
    /// Member names are lowercase codes. Renaming one changes the text that ToString and Enum.Parse
    /// use.
    /// </summary>
    public enum TranslateLanguage
    {
        auto, //自动检测
        zh, //中文
        en, //英语
        jp, //日语
        kor, //韩语
        fra, //法语
        spa, //西班牙语
        ru, //俄语
        pt, //葡萄牙语
        de, //德语
        it, //意大利语
        dan, //丹麦语
        nl, //荷兰语
        may, //马来西亚语
        swe, //瑞典语
        id, //印度尼西亚语
        pl, //波兰语
        rom, //罗马尼亚语
        tr, //土耳其语
        el, //希腊语
        hu, //匈牙利语
    }
}
