namespace TorlaVex.Tool.Enums
{
    /// <summary>
    /// 【360SEM转化类型】
    /// 【10	新用户付费转化
    //27	付费金额转化
    //51	有效通话
    //20	进入咨询VIP页      VIP的是进入咨询页型就叫login
    //49	登录																		新用户就叫进入某页面... 是进入那个页面
    //90	购买转化
    //56	客户端软件安装成功
    //6	客户端软件下载
    //4	客户端软件首次激活
    //1	进入着陆页】
    /// </summary>
    public enum SemConvertType
    {
        /// <summary>
        /// 1	进入着陆页
        /// </summary>
        Visit = 1,
        /// <summary>
        /// 4	客户端软件首次激活
        /// </summary>
        Active = 4,
        /// <summary>
        /// 6	客户端软件下载
        /// </summary>
        Download = 6,
        /// <summary>
        /// 20	进入咨询VIP页      VIP的是进入咨询页型就叫login
        /// </summary>
        VIPVisit = 20,
        /// <summary>
        /// 90	购买转化
        /// </summary>
        Purchase = 90,
        /// <summary>
        /// 49	登录																		新用户就叫进入某页面... 是进入那个页面
        /// </summary>
        Login = 49,
        /// <summary>
        /// 51	有效通话
        /// </summary>
        ValidUser = 51,
        /// <summary>
        /// 56	客户端软件安装成功
        /// </summary>
        Install = 56,
        /// <summary>
        /// 10	新用户付费转化
        /// </summary>
        NewUserPayment = 10,
        /// <summary>
        /// 27	付费金额转化
        /// </summary>
        PaymentAmount = 27,
        /// <summary>
        /// 6	客户端软件下载
        /// </summary>
        ClickDownButton = 6,
        /// <summary>
        /// 4	客户端软件首次激活
        /// </summary>
        CreatNewUser = 4,
        /// <summary>
        /// 49	登录
        /// </summary>
        CreatNewAccount = 49,
        /// <summary>
        /// 90	购买转化
        /// </summary>
        OrderSucceeded = 90

    }
}
