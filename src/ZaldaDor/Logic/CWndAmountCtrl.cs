/*
 * Keeps one shared AmountData for an amount window, plus a helper that loads textures through
 * IResourceManager. Callers set or replace the data through InitialData and read back that same
 * object.
 */
using UnityEngine;
namespace ZaldaDor.Logic
{
    using ZaldaDor.Framework.Resource;

    public class AmountData
    {
        public int ItemID;
        public string iconPath;
        public Texture2D ItemTexture;
        public string consumeTextureName;
        public int priceUnit;
        public int amount;
        public int priceTotal;
    }

    public class WndAmountCtrl
    {
        private Texture2D textObj;
        private AmountData m_Data;
        private static WndAmountCtrl s_Instance;

        public static WndAmountCtrl GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new WndAmountCtrl();
            }
            return s_Instance;
        }

        private WndAmountCtrl()
        {
            this.m_Data = new AmountData();
        }

        /// <summary>
        /// The as cast gives null when the loaded resource is not a Texture2D; textObj keeps only
        /// the latest result.
        /// </summary>
        public Texture2D GetTexture(string path)
        {
            textObj = IResourceManager.GetInstance().CreateResource(path, false) as Texture2D;
            return textObj;
        }

        public AmountData InitialData
        {
            get
            {
                return this.m_Data;
            }
            set
            {
                this.m_Data = value;
            }
        }
    }
}
