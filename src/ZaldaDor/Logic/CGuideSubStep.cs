/*
 * Holds the settings for one sub-step of an in-game guide, read from an XML node that the DM
 * editor produces. Each parsed value goes into a property with a private setter, so the object
 * cannot change after ParseXml builds it. The sub-step keeps a reference to the main step that
 * owns it and takes its force flag from that step.
 */
using ZaldaDor.Framework.XML;
using UnityEngine;

/// <summary>
/// DM指引表格控制;
/// 用于从DM编辑器中生成数据
/// </summary>
namespace ZaldaDor.Logic
{
    /// <summary>
    /// 子步骤数据封装类;
    /// </summary>
    public class CGuideSubStep
    {
        /// <summary>
        /// The getter reads the owner's IsForce, so it throws if OwnerMainStep is null. The setter
        /// does nothing.
        /// </summary>
        public bool isForce  //子步骤是否强制执行，同主步骤；
        {
            get { return this.OwnerMainStep.IsForce; }
            private set { }
        }

        public Vector3 arrowRotation
        {
            get;
            private set;
        }

        public Vector3 arrowPos
        {
            get;
            private set;
        }

        public Vector3 textPos
        {
            get;
            private set;
        }

        public string textAnchor
        {
            get;
            private set;
        }

        public Vector3 clickOffset
        {
            get;
            private set;
        }

        public string text
        {
            get;
            private set;
        }

        public string clickPath
        {
            get;
            private set;
        }

        public string clickPath2
        {
            get;
            private set;
        }

        public Vector3 colliderCenter
        {
            get;
            private set;
        }

        public Vector3 colliderSize
        {
            get;
            private set;
        }

        /// <summary>
        /// 属主步骤
        /// </summary>
        public CGuideMainStep OwnerMainStep
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns null when the node is null. The owner is stored as given, without any check.
        /// </summary>
        public static CGuideSubStep ParseXml(DMXmlNode indexNode, CGuideMainStep owner)
        {
            if(indexNode==null)
            {
                return null;
            }
            // A missing vector attribute falls back to the default passed in: zero for the arrow,
            // text and click offsets, (0,0,-5) for the collider centre and (200,300,1) for the
            // collider size.
            return new CGuideSubStep()
            {
                OwnerMainStep = owner,
                //图标相关
                arrowPos = indexNode.GetAttributeVector3("arrowpos", Vector3.zero),
                arrowRotation = indexNode.GetAttributeVector3("arrowrotation", Vector3.zero),
                //文字相关
                textPos = indexNode.GetAttributeVector3("textpos", Vector3.zero),
                textAnchor = indexNode.GetAttribute("textanchor"),
                text = indexNode.GetAttribute("text"),
                clickOffset = indexNode.GetAttributeVector3("clickOffset", Vector3.zero),
                //点击相关
                clickPath = indexNode.GetAttribute("clickpath"),
                clickPath2=indexNode.GetAttribute("clickpath2"),
                //点击区域相关
                colliderCenter = indexNode.GetAttributeVector3("colliderCenter",new Vector3(0f,0f,-5f)),
                colliderSize = indexNode.GetAttributeVector3("colliderSize", new Vector3(200f, 300f, 1f))
            };

        }
    }
}
