/*
 * Holds one page's display settings, filled in by CWndConfig.GetWndDescription. The constructor's
 * values are what a page keeps when it has no config entry.
 */
namespace ZaldaDor.Logic
{
    public class CWndDescription
    {
        private EnumWndType m_pageType;
        /// <summary>
        /// An int rather than a bool; CWndConfig copies it straight from the show3DModel setting.
        /// </summary>
        private int m_isShow3DModel;
        private bool m_isShowReturnBtn;
        private EnumMaskType m_maskType;
        private string m_maskName;
        public bool NeedHoldType
        {
            get;
            set;
        }
        public EnumWndType pageType
        {
            get
            {
                return this.m_pageType;
            }
            set
            {
                this.m_pageType = value;
            }
        }
        public int isShow3DModel
        {
            get
            {
                return this.m_isShow3DModel;
            }
            set
            {
                this.m_isShow3DModel = value;
            }
        }
        public bool isShowReturnBtn
        {
            get
            {
                return this.m_isShowReturnBtn;
            }
            set
            {
                this.m_isShowReturnBtn = value;
            }
        }
        public EnumMaskType maskType
        {
            get
            {
                return this.m_maskType;
            }
            set
            {
                this.m_maskType = value;
            }
        }
        public string maskName
        {
            get
            {
                return this.m_maskName;
            }
            set
            {
                this.m_maskName = value;
            }
        }
        /// <summary>
        /// Several defaults match the fallbacks CWndConfig uses for missing keys: return button
        /// shown, no 3D model flag and mask name "normal".
        /// </summary>
        public CWndDescription()
        {
            this.pageType = EnumWndType.EnumWndType_Main;
            this.isShow3DModel = 0;
            this.isShowReturnBtn = true;
            this.maskType = EnumMaskType.None;
            this.maskName = "normal";
            this.NeedHoldType = false;
        }
    }
}
