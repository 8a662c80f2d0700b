/*
 * Persists user settings and usage counters in the key-value store from
 * ConfigManager.GetDataHelper(), with one key per property named by nameof. Getters read the store
 * on every access. Setters also copy the value into the matching static field, but getters never
 * read those fields, so the store holds the real value. Setting either token also stamps its
 * creation-time key with the current time. Setting a file association flag to true also registers
 * that file type and refreshes the Explorer cache.
 */
using CamoryUI;
using TorlaVex.Config.ConfigRelated;
using SetDefaultAppLib;
using System;
using System.Linq;

namespace TorlaVex.Config
{
    /// <summary> 软件配置信息 </summary>
    public class SettingConfig
    {

        public static string _cajToken;

        public static string CajToken
        {
            // Read straight from the store on each access; _cajToken is only ever written, by the
            // setter below.
            get => ConfigManager.GetDataHelper().GetOrDefault<string>(nameof(CajToken));
            set
            {
                _cajToken = value;
                // Writes the same key that CajTokenCreatTime reads, using DateTime.Now.ToString()
                // in the current culture's format, so any code that parses it must use the same
                // culture. The time is stored before the token.
                ConfigManager.GetDataHelper().Set<string>("CajTokenCreatTime", DateTime.Now.ToString());
                ConfigManager.GetDataHelper().Set<string>(nameof(CajToken), _cajToken);
            }
        }

        public static string _cajTokenCreatTime;

        public static string CajTokenCreatTime
        {
            // Normally filled by the CajToken setter; setting this property directly overwrites
            // that stamp without touching the token.
            get => ConfigManager.GetDataHelper().GetOrDefault<string>(nameof(CajTokenCreatTime));
            set
            {
                _cajTokenCreatTime = value;
                ConfigManager.GetDataHelper().Set<string>(nameof(CajTokenCreatTime), _cajTokenCreatTime);
            }
        }

        /// <summary> 百度翻译TOKEN </summary>
        public static string _bdTranslateToken;
        /// <summary> 百度翻译TOKEN </summary>
        public static string BdTranslateToken
        {
            get => ConfigManager.GetDataHelper().GetOrDefault<string>(nameof(BdTranslateToken));
            set
            {
                _bdTranslateToken = value;
                // Uses the same key as BdTranslateTokenCreatTime below, in current-culture date
                // format, and is written before the token, as in CajToken.
                ConfigManager.GetDataHelper().Set<string>(nameof(BdTranslateTokenCreatTime), DateTime.Now.ToString());
                ConfigManager.GetDataHelper().Set<string>(nameof(BdTranslateToken), _bdTranslateToken);
            }
        }

        public static string _bdTranslateTokenCreatTime;

        public static string BdTranslateTokenCreatTime
        {
            get => ConfigManager.GetDataHelper().GetOrDefault<string>(nameof(BdTranslateTokenCreatTime));
            set
            {
                _bdTranslateTokenCreatTime = value;
                ConfigManager.GetDataHelper().Set<string>(nameof(BdTranslateTokenCreatTime), _bdTranslateTokenCreatTime);
            }
        }

        public static int _useIdentifyTimes;

        public static int UseIdentifyTimes
        {
            // A counter kept in the store. UseIdentifyTimes++ reads the stored value and writes it
            // back plus one, so 3 becomes 4, in two separate store calls with no locking.
            get => ConfigManager.GetDataHelper().GetOrDefault<int>(nameof(UseIdentifyTimes));
            set
            {
                _useIdentifyTimes = value;
                ConfigManager.GetDataHelper().Set<int>(nameof(UseIdentifyTimes), _useIdentifyTimes);
            }

        }

        public static int _openCajTimes;

        public static int OpenCajTimes
        {
            // Same read-then-write counter pattern as UseIdentifyTimes, kept under its own key.
            get => ConfigManager.GetDataHelper().GetOrDefault<int>(nameof(OpenCajTimes));
            set
            {
                _openCajTimes = value;
                ConfigManager.GetDataHelper().Set<int>(nameof(OpenCajTimes), _openCajTimes);
            }

        }

        public static int _openOfdTimes;

        public static int OpenOfdTimes
        {
            // Uses a separate key from OpenCajTimes; each increment is a store read followed by a
            // store write.
            get => ConfigManager.GetDataHelper().GetOrDefault<int>(nameof(OpenOfdTimes));
            set
            {
                _openOfdTimes = value;
                ConfigManager.GetDataHelper().Set<int>(nameof(OpenOfdTimes), _openOfdTimes);
            }

        }

        public static int _convertTimes;

        public static int ConvertTimes
        {
            get => ConfigManager.GetDataHelper().GetOrDefault<int>(nameof(ConvertTimes));
            set
            {
                _convertTimes = value;
                ConfigManager.GetDataHelper().Set<int>(nameof(ConvertTimes), _convertTimes);
            }

        }

        public static int _isNewFileNeverNotify;
        public static int IsNewFileNeverNotify
        {
            // Stored as an int rather than a bool, so callers compare it against numbers; the key
            // name matches the property name.
            get => ConfigManager.GetDataHelper().GetOrDefault<int>(nameof(IsNewFileNeverNotify));
            set
            {
                _isNewFileNeverNotify = value;
                ConfigManager.GetDataHelper().Set<int>(nameof(IsNewFileNeverNotify), _isNewFileNeverNotify);
            }
        }

        #region 软件关联
        /// <summary> 软件关联 </summary>
        public static bool _setCajReaderAsDefault;

        /// <summary>
        ///设置CAJViewer为默认 PDF阅读器
        /// </summary>
        public static bool SetCajReaderAsDefault
        {
            // Only the flag is stored; unlike the CAJ, OFD and PDF setters below, this setter
            // registers nothing.
            get => ConfigManager.GetDataHelper().GetOrDefault<bool>(nameof(SetCajReaderAsDefault));
            set
            {
                _setCajReaderAsDefault = value;
                ConfigManager.GetDataHelper().Set<bool>(nameof(SetCajReaderAsDefault), _setCajReaderAsDefault);
            }

        }

        public static bool _setCajAssociation;

        /// <summary>
        ///设置CAJ文件关联
        /// </summary>
        public static bool SetCajAssociation
        {
            get => ConfigManager.GetDataHelper().GetOrDefault<bool>(nameof(SetCajAssociation));
            set
            {
                _setCajAssociation = value;
                ConfigManager.GetDataHelper().Set<bool>(nameof(SetCajAssociation), _setCajAssociation);

                // Registration runs only when the value is true; setting false just records the
                // flag and leaves any existing association in place.
                if (value)
                {
                    // Takes the first FileExtInfos entry of type CAJ and passes true as the second
                    // argument, while the OFD and PDF setters pass false. If no CAJ entry exists,
                    // FirstOrDefault passes null to Regist.
                    AppAssociationsHelper.Instance.Regist(AppAssociationsHelper.Instance.FileExtInfos.FirstOrDefault(x => x.FlieType == SetDefaultAppLib.FlieType.CAJ), true);
                    // Called after Regist, on every set to true.
                    AppAssociationsHelper.Instance.UpdateExplorerCache();
                }
            }

        }

        public static bool _setOfdAssociation;

        /// <summary>
        ///设置Ofd文件关联
        /// </summary>
        public static bool SetOfdAssociation
        {
            get => ConfigManager.GetDataHelper().GetOrDefault<bool>(nameof(SetOfdAssociation));
            set
            {
                _setOfdAssociation = value;
                ConfigManager.GetDataHelper().Set<bool>(nameof(SetOfdAssociation), _setOfdAssociation);
                // Same order for OFD: the flag is stored first, then the type is registered and
                // the cache refreshed only when the value is true.
                if (value)
                {
                    AppAssociationsHelper.Instance.Regist(AppAssociationsHelper.Instance.FileExtInfos.FirstOrDefault(x => x.FlieType == SetDefaultAppLib.FlieType.OFD), false);
                    AppAssociationsHelper.Instance.UpdateExplorerCache();
                }
            }
        }

        public static bool _setPdfAssociation;

        /// <summary>
        ///设置Pdf文件关联
        /// </summary>
        public static bool SetPdfAssociation
        {
            get => ConfigManager.GetDataHelper().GetOrDefault<bool>(nameof(SetPdfAssociation));
            set
            {
                _setPdfAssociation = value;
                ConfigManager.GetDataHelper().Set<bool>(nameof(SetPdfAssociation), _setPdfAssociation);
                // PDF follows the same order, so the flag is already saved even if Regist then
                // throws.
                if (value)
                {
                    AppAssociationsHelper.Instance.Regist(AppAssociationsHelper.Instance.FileExtInfos.FirstOrDefault(x => x.FlieType == SetDefaultAppLib.FlieType.PDF), false);
                    AppAssociationsHelper.Instance.UpdateExplorerCache();
                }
            }
        }


        /// <summary>
        /// This field is private, unlike the other backing fields, and like them it is only written
        /// by its setter.
        /// </summary>
        private static bool _copyViewNotRemind;

        /// <summary>
        ///软件关联不再提示
        /// </summary>
        public static bool CopyViewNotRemind
        {
            get => ConfigManager.GetDataHelper().GetOrDefault<bool>(nameof(CopyViewNotRemind));
            set
            {
                _copyViewNotRemind = value;
                ConfigManager.GetDataHelper().Set<bool>(nameof(CopyViewNotRemind), _copyViewNotRemind);
            }

        }

        /// <summary>软件关联弹窗</summary>
        public static bool _fileAssociationNoRemind;

        /// <summary>软件文件关联访问内部 阅读page不再提示关联遍历</summary>
        public static bool FileAssociationNoRemind
        {
            get => ConfigManager.GetDataHelper().GetOrDefault<bool>(nameof(FileAssociationNoRemind));
            set
            {
                _fileAssociationNoRemind = value;
                ConfigManager.GetDataHelper().Set<bool>(nameof(FileAssociationNoRemind), _fileAssociationNoRemind);
            }
        }

        //关闭提示关联弹窗
        public static bool _fileAssociationPopupNoRemind;
        public static bool FileAssociationPopupNoRemind
        {
            // Independent of FileAssociationNoRemind; setting one flag does not change the other.
            get => ConfigManager.GetDataHelper().GetOrDefault<bool>(nameof(FileAssociationPopupNoRemind));
            set
            {
                _fileAssociationPopupNoRemind = value;
                ConfigManager.GetDataHelper().Set<bool>(nameof(FileAssociationPopupNoRemind), _fileAssociationPopupNoRemind);
            }
        }


        #endregion

    }
}
