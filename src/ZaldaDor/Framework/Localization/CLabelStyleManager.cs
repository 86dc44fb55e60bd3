/*
 * Loads a table of label display styles from XML and applies one by id to a UILabel. The private
 * constructor pushes the 'text/labelStyleConfig' task to the ITextBase base. Its OnLoad override
 * parses each child element of the root into a LabelSytleUnit keyed by that element's 'id' value.
 * ApplyStyle then copies the style onto a label field by field, skipping any field that holds its
 * unset marker, which is a negative number or -1. GetInstance creates the single shared instance
 * lazily.
 */
using ZaldaDor.Framework.Misc;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace ZaldaDor.Framework.Localization
{
    /// <summary>
    /// Holds one style. Negative values act as "leave the label unchanged" markers that ApplyStyle
    /// tests for, which is why the integer fields start at -1.
    /// </summary>
    public class LabelSytleUnit
    {
        public Vector3 positionOffset;
        public Vector3 newRotation;
        public Vector3 newScale;
        public int lineWidth;
        public int lineCount;
        public Vector2 spacing;
        public bool supportEncoding;
        public int effectStyle;
        public Vector4 effectColor;
        public Vector2 effectDistance;
        public int insideEffectStyle;
        public Vector4 insideEffectColor;
        public int pivot;
        public Vector4 textColor;
        public LabelSytleUnit()
        {
            positionOffset = Vector3.zero;
            newRotation = Vector3.zero;
            newScale = Vector3.zero;
            lineWidth = -1;
            lineCount = -1;
            spacing = Vector2.zero;
            supportEncoding = true;
            effectStyle = -1;
            effectColor = Vector4.zero;
            effectDistance = Vector2.zero;
            insideEffectStyle = -1;
            insideEffectColor = Vector4.zero;
            pivot = -1;
            textColor = Vector4.zero;
        }
        /// <summary>
        /// Returns false only for a null element. Every field is overwritten, and an absent entry
        /// falls back to the default given in its call. supportEncoding is read as an int: 0 means
        /// false, while any other value or a missing entry means true.
        /// </summary>
        public bool DeserialFromXml(XmlElement element)
        {
            if (null == element) return false;
            positionOffset = CMiscHelp.ParseVector3(CMiscHelp.GetXmlElemString(element, "positionOffset", "0,0,0"));
            newRotation = CMiscHelp.ParseVector3(CMiscHelp.GetXmlElemString(element, "newRotation", "0,0,0"));
            newScale = CMiscHelp.ParseVector3(CMiscHelp.GetXmlElemString(element, "newScale", ""));
            lineWidth = CMiscHelp.GetXmlElemInt(element, "lineWidth", -1);
            lineCount = CMiscHelp.GetXmlElemInt(element, "lineCount", -1);
            spacing = CMiscHelp.ParseVector2(CMiscHelp.GetXmlElemString(element, "spacing", ""));
            supportEncoding = (0 == CMiscHelp.GetXmlElemInt(element, "supportEncoding", 1)) ? false : true;
            effectStyle = CMiscHelp.GetXmlElemInt(element, "effectStyle", -1);
            effectColor = CMiscHelp.ParseVector4(CMiscHelp.GetXmlElemString(element, "effectColor", ""));
            effectDistance = CMiscHelp.ParseVector2(CMiscHelp.GetXmlElemString(element, "effectDistance", ""));
            insideEffectStyle = CMiscHelp.GetXmlElemInt(element, "insideEffectStyle", -1);
            insideEffectColor = CMiscHelp.ParseVector4(CMiscHelp.GetXmlElemString(element, "insideEffectColor", ""));
            pivot = ConvertPivotValueFromConfig(CMiscHelp.GetXmlElemString(element, "pivot", ""));
            textColor = CMiscHelp.ParseVector4(CMiscHelp.GetXmlElemString(element, "textColor", ""));
            return true;
        }
        /// <summary>
        /// The match ignores case because the name is lower-cased first. The nine names map row by
        /// row over a 3x3 grid: top 0-2, middle 3-5, bottom 6-8, so 'BottomRight' gives 8. Any
        /// other text, including empty, gives -1, and ApplyStyle then leaves the pivot alone.
        /// </summary>
        private int ConvertPivotValueFromConfig(string strPivot)
        {
            strPivot = strPivot.ToLower();
            switch (strPivot)
            {
                case "topleft":
                    {
                        return 0;
                    }
                case "top":
                    {
                        return 1;
                    }
                case "topright":
                    {
                        return 2;
                    }
                case "left":
                    {
                        return 3;
                    }
                case "center":
                    {
                        return 4;
                    }
                case "right":
                    {
                        return 5;
                    }
                case "bottomleft":
                    {
                        return 6;
                    }
                case "bottom":
                    {
                        return 7;
                    }
                case "bottomright":
                    {
                        return 8;
                    }
            }
            return -1;
        }
    }
    public class CLabelStyleManager : ITextBase
    {
        private Dictionary<string, LabelSytleUnit> m_LabelStyleLib;
        private static CLabelStyleManager s_Instance;
        /// <summary>
        /// Creates the single instance on the first call. Creating it also pushes the config task,
        /// so that first call starts the loading.
        /// </summary>
        public static CLabelStyleManager GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CLabelStyleManager();
            }
            return s_Instance;
        }
        private CLabelStyleManager()
        {
            m_LabelStyleLib = new Dictionary<string, LabelSytleUnit>();
            base.PushTask("text/labelStyleConfig", 0);
        }
        /// <summary>
        /// Returns false when the label is null or styleID is not loaded; otherwise it applies the
        /// style and returns true. Before OnLoad has filled the table, every style is simply not
        /// found.
        /// </summary>
        public bool ApplyStyle(UILabel label, string styleID)
        {
            if (null == label)
            {
                return false;
            }
            LabelSytleUnit tmpStyleUnit = null;
            m_LabelStyleLib.TryGetValue(styleID, out tmpStyleUnit);
            if (tmpStyleUnit == null)
            {
                return false;
            }
            Color tempColor = Color.white;
            // The three position axes are passed to AdjustObjectPosition* every time, unlike the
            // guarded fields below.
            label.gameObject.AdjustObjectPositionX(tmpStyleUnit.positionOffset.x);
            label.gameObject.AdjustObjectPositionY(tmpStyleUnit.positionOffset.y);
            label.gameObject.AdjustObjectPositionZ(tmpStyleUnit.positionOffset.z);
            // Rotation is set only when all three Euler angles are non-negative, so one negative
            // component skips the whole rotation.
            if (tmpStyleUnit.newRotation.x >= 0 && tmpStyleUnit.newRotation.y >= 0 && tmpStyleUnit.newRotation.z >= 0)
            {
                label.transform.localRotation = Quaternion.Euler(tmpStyleUnit.newRotation);
            }
            // Only x and y are scaled, each on its own and only when positive; z is never touched.
            if (tmpStyleUnit.newScale.x > 0)
            {
                label.gameObject.SetObjectScaleX(tmpStyleUnit.newScale.x);
            }
            if (tmpStyleUnit.newScale.y > 0)
            {
                label.gameObject.SetObjectScaleY(tmpStyleUnit.newScale.y);
            }
            if (tmpStyleUnit.lineWidth >= 0)
            {
                label.lineWidth = tmpStyleUnit.lineWidth;
            }
            if (tmpStyleUnit.lineCount >= 0)
            {
                label.maxLineCount = tmpStyleUnit.lineCount;
            }
            // Spacing is truncated to int, so 1.9 becomes 1.
            if (tmpStyleUnit.spacing.x >= 0)
            {
                label.spacingX = (int)tmpStyleUnit.spacing.x;
            }
            if (tmpStyleUnit.spacing.y >= 0)
            {
                label.spacingY = (int)tmpStyleUnit.spacing.y;
            }
            label.supportEncoding = tmpStyleUnit.supportEncoding;
            // The clamped value is written back into the stored unit. A configured 5 therefore
            // becomes 3 for this use and every later use of the style.
            if (tmpStyleUnit.effectStyle >= 0)
            {
                tmpStyleUnit.effectStyle = Mathf.Clamp(tmpStyleUnit.effectStyle, 0, 3);
                label.effectStyle = (UILabel.Effect)tmpStyleUnit.effectStyle;
            }
            // tempColor is shared by the three colour fields. It reaches the label only when
            // ParseColor succeeded, so a skipped colour never carries over an earlier one.
            if (ParseColor(tmpStyleUnit.effectColor, ref tempColor))
            {
                label.effectColor = tempColor;
            }
            // Both distances must be non-negative; otherwise the label keeps its current distance.
            bool bOk = tmpStyleUnit.effectDistance.x >= 0 && tmpStyleUnit.effectDistance.y >= 0;
            if (bOk)
            {
                label.effectDistance = tmpStyleUnit.effectDistance;
            }
            if (tmpStyleUnit.insideEffectStyle >= 0)
            {
                tmpStyleUnit.insideEffectStyle = Mathf.Clamp(tmpStyleUnit.insideEffectStyle, 0, 2);
                label.insideEffectStyle = (UILabel.InsideEffect)tmpStyleUnit.insideEffectStyle;
            }
            if (ParseColor(tmpStyleUnit.insideEffectColor, ref tempColor))
            {
                label.insideEffectColor = tempColor;
            }
            // The 0-8 code from ConvertPivotValueFromConfig is cast straight to UIWidget.Pivot, so
            // that numbering must match the enum's order.
            if (tmpStyleUnit.pivot >= 0)
            {
                label.pivot = (UIWidget.Pivot)(tmpStyleUnit.pivot);
            }
            if (ParseColor(tmpStyleUnit.textColor, ref tempColor))
            {
                label.color = tempColor;
            }
            return true;
        }
        public override void Clear()
        {
            if (m_LabelStyleLib != null)
            {
                m_LabelStyleLib.Clear();
            }
        }
        /// <summary>
        /// Returns false only when no child node list is found. Parse errors are caught and written
        /// to the debug console and the log file, and OnLoad still returns true, keeping any styles
        /// added before the error.
        /// </summary>
        protected override bool OnLoad(string texAsset, int userData)
        {
            try
            {
                XmlNodeList nodeLists = null;
                XmlDocument doc = new XmlDocument();
                if (doc != null)
                {
                    doc.LoadXml(texAsset);
                    // A document that begins with a declaration or a comment has a FirstChild that
                    // is not an XmlElement, so the cast yields null and the 'root' lookup covers
                    // that case.
                    XmlElement root = doc.FirstChild as XmlElement;
                    if (root == null)
                    {
                        root = doc.GetXmlNodeByXpath("root");
                    }
                    nodeLists = (root != null) ? root.ChildNodes : null;
                }
                if (nodeLists == null)
                {
                    return false;
                }
                for (int i = 0; i < nodeLists.Count; i++)
                {
                    XmlElement element = nodeLists.Item(i) as XmlElement;
                    if (element != null)
                    {
                        // Elements without an 'id' are skipped, and a repeated id overwrites the
                        // earlier style.
                        string styleId = element.GetXmlElemString("id", "");
                        if (!string.IsNullOrEmpty(styleId))
                        {
                            LabelSytleUnit styleUnit = new LabelSytleUnit();
                            if (styleUnit.DeserialFromXml(element))
                            {
                                m_LabelStyleLib[styleId] = styleUnit;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                IHelp.GetLogManager().LogFile(e.ToString());
            }
            return true;
        }
        /// <summary>
        /// Converts 0-255 channel values to Unity's 0-1 range. Any negative channel rejects the
        /// whole colour and leaves finalVal untouched. Example: (255, 128, 0, 255) gives (1, 0.502,
        /// 0, 1). Values above 255 are not clamped.
        /// </summary>
        private bool ParseColor(Vector4 v4Color, ref Color finalVal)
        {
            if (v4Color.x < 0 || v4Color.y < 0
                || v4Color.z < 0 || v4Color.w < 0)
            {
                return false;
            }
            finalVal.r = v4Color.x / 255;
            finalVal.g = v4Color.y / 255;
            finalVal.b = v4Color.z / 255;
            finalVal.a = v4Color.w / 255;
            return true;
        }
    }
}
