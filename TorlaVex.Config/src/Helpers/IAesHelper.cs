using TorlaVex.Config.Attributes;
using TorlaVex.Config.Helpers.Impls;
using System.Security.Cryptography;
using System.Text;

namespace TorlaVex.Config.Helpers;

/// <summary>
/// AES帮助操作
/// </summary>
[DefaultImplementType(typeof(AesHelper))]
public interface IAesHelper : IHelper
{
    #region Public Properties

    /// <summary>
    /// 编码格式
    /// </summary>
    Encoding Encoding { get; set; }

    /// <summary>
    /// 填充模板
    /// </summary>
    PaddingMode Padding { get; set; }

    /// <summary>
    /// 加密方式
    /// </summary>
    CipherMode Mode { get; set; }

    #endregion

    #region Public Methods

    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="buffer">数据</param>
    /// <param name="key">密钥</param>
    /// <param name="iv">加密向量</param>
    /// <returns></returns>
    byte[] Encrypt(byte[] buffer, string key, string iv);

    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="buffer">数据</param>
    /// <param name="key">密钥</param>
    /// <returns></returns>
    byte[] Encrypt(byte[] buffer, string key);

    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="buffer">数据</param>
    /// <returns></returns>
    byte[] Encrypt(byte[] buffer);

    /// <summary>
    /// 解密
    /// </summary>
    /// <param name="buffer">数据</param>
    /// <param name="key">密钥</param>
    /// <param name="iv">加密向量</param>
    /// <returns></returns>
    byte[] Decrypt(byte[] buffer, string key, string iv);

    /// <summary>
    /// 解密
    /// </summary>
    /// <param name="buffer">数据</param>
    /// <param name="key">密钥</param>
    /// <returns></returns>
    byte[] Decrypt(byte[] buffer, string key);

    /// <summary>
    /// 解密
    /// </summary>
    /// <param name="buffer">数据</param>
    /// <returns></returns>
    byte[] Decrypt(byte[] buffer);

    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="value">数据</param>
    /// <param name="key">密钥</param>
    /// <param name="iv">加密向量</param>
    /// <returns></returns>
    string Encrypt(string value, string key, string iv);

    /// <summary>
    /// 通过AES加密
    /// </summary>
    /// <param name="value">数据</param>
    /// <param name="key">密钥</param>
    /// <returns></returns>
    string Encrypt(string value, string key);

    /// <summary>
    /// 通过AES加密
    /// </summary>
    /// <param name="value">数据</param>
    /// <returns></returns>
    string Encrypt(string value);

    /// <summary>
    /// 解密
    /// </summary>
    /// <param name="value">数据</param>
    /// <param name="key">密钥</param>
    /// <param name="iv">加密向量</param>
    /// <returns></returns>
    string Decrypt(string value, string key, string iv);

    /// <summary>
    /// 解密
    /// </summary>
    /// <param name="value">数据</param>
    /// <param name="key">密钥</param>
    /// <returns></returns>
    string Decrypt(string value, string key);

    /// <summary>
    /// 解密
    /// </summary>
    /// <param name="value">数据</param>
    /// <returns></returns>
    string Decrypt(string value);

    #endregion
}
