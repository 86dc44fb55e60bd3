/*
 * Plays short frame-by-frame pet animations on a UITexture, using definitions read from an XML
 * text asset. OnLoad replaces the list of PetAniUnit entries. PlayAni looks one up by aniID,
 * stores the target texture, unit, scale and callback in shared fields, and starts a CTimerManager
 * timer whose ticks run OnAniChangeImg. Each tick shows the next frame, loading each frame path
 * once and caching it; after allTime ticks it hides the texture, kills the timer and calls the
 * completion delegate. Only one animation runs at a time, because a new PlayAni kills the previous
 * timer and overwrites the shared state.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.IO;


namespace ZaldaDor.Logic
{
	public class CPetAniCfg : ITextBase
	{
		private UITexture m_CurTexture =null;
		private PetAniUnit m_CurPetAniUnit =null;
		/// <summary>
		/// Index is the next frame to show and runtimes counts ticks since PlayAni; PlayAni resets
		/// both.
		/// </summary>
		private int Index =0;
		/// <summary>
		/// -1 means no timer is running.
		/// </summary>
		private int m_TimerIndex=-1;
		private int runtimes =0;

		private Vector3 m_CurScale=Vector3.zero;
		private PetAniOver m_petaniover =null;
		
		/// <summary>
		/// Cache of frame textures keyed by full frame path; entries are added but never removed by
		/// this class.
		/// </summary>
		private Dictionary<string,Texture2D>m_TextureDic= new Dictionary<string, Texture2D>();
		
		public delegate void PetAniOver();
		static private CPetAniCfg m_Instance = null;

		public class PetAniUnit
		{
			public string aniID;//类型
			public string imgPath;
			public int imageCount;
			public float timeOneDelay;
			public int allTime;
			public PetAniUnit()
			{
				aniID ="";
				imgPath="";
				timeOneDelay=0;
				allTime=0;
				imageCount=0;
			}
		};
		
		private List<PetAniUnit> m_PetAniList = new List<PetAniUnit>();
		
		public static CPetAniCfg GetInstance()
		{
			if (m_Instance == null)
				m_Instance = new CPetAniCfg();
			return m_Instance;
		}
		
		public override void Clear()
		{
			
		}

		protected override bool OnLoad(string texAsset, int userData)
		{
			try
			{
				XmlDocument xmlDoc = new XmlDocument(); 
				if (xmlDoc!=null)
				{
                    xmlDoc.LoadXml(texAsset);
					XmlElement root = xmlDoc.FirstChild as XmlElement;
					
					if (root == null)
					{
						// Falls back to an XPath lookup when the first child is not an element,
						// for example an XML declaration.
						root = (XmlElement)CXMLHelper.GetXmlNodeByXpath(xmlDoc, "root");
					}
					
					if (root == null || root.ChildNodes == null)
					{
						return false;
					}
					m_PetAniList.Clear();
					for(int i = 0; i < root.ChildNodes.Count; i++)
					{
						if (root.ChildNodes[i].NodeType == XmlNodeType.Element)
						{
							XmlElement ele = (XmlElement)root.ChildNodes[i];
							PetAniUnit unit = new PetAniUnit();
							unit.aniID=  CMiscHelp.GetXmlElemString(ele, "aniID", "");
							unit.imgPath= CMiscHelp.GetXmlElemString(ele, "imgPath", "");
							unit.imageCount=  CMiscHelp.GetXmlElemInt(ele, "imageCount", 0);
							// Defaults when attributes are missing: half a second per frame and
							// two ticks in total.
							unit.timeOneDelay= CMiscHelp.GetXmlElemFloat(ele, "timeOneDelay", 0.5f);
							unit.allTime=  CMiscHelp.GetXmlElemInt(ele, "allTime", 2);
							m_PetAniList.Add(unit);
						}
					}
					return true;
				}
				return false;
			}
			catch
			{
				// Errors are swallowed without logging; if one occurs mid-loop the list keeps the
				// entries read so far.
				return false;
			}
			
		}

		private CPetAniCfg()
		{
			PushTask("text/Pet/PetAniCfg", 0);
		}
		
		public void PlayAni(UITexture m_texture ,string aniid,Vector3 m_textureScale,PetAniOver petaniover)
		{
			if (string.IsNullOrEmpty(aniid))
				return ;
			PetAniUnit unit =m_PetAniList.Find(petanitemp =>{return petanitemp.aniID==aniid;});
			if (unit==null)
				return;
			m_CurTexture =m_texture;
			m_CurPetAniUnit =unit;
			m_CurScale =m_textureScale;
			Index=0;
			runtimes =0;
			m_petaniover =petaniover;
			if (m_TimerIndex!=-1)
			{
				CTimerManager.GetInstance().KillTimer(m_TimerIndex);
			}
			// The previous timer, if any, is killed first so two animations never drive the same
			// fields; allTime is passed as the third argument next to the per-frame delay.
			m_TimerIndex =CTimerManager.GetInstance().CreateTimer(unit.timeOneDelay,OnAniChangeImg,m_CurPetAniUnit.allTime);

		}
		
		public void StopAni()
		{
			// Instead of killing the timer, this jumps runtimes to allTime - 1 so the next tick
			// reaches the end branch, hides the texture and fires the callback.
			if (m_CurPetAniUnit!=null && runtimes <m_CurPetAniUnit.allTime-1)
			{
				runtimes =m_CurPetAniUnit.allTime-1;
			}
		}
			
		private void OnAniChangeImg()
		{
			runtimes++;
			if (m_CurPetAniUnit.imageCount <=0 )
				return ;
			if(m_CurPetAniUnit.imageCount<=Index)
				return ;
			string  imgname ="";
			// Frame names use at least two digits: index 3 gives imgPath + "/03", and index 12
			// gives imgPath + "/12".
			if (Index>9)
			{
				imgname =m_CurPetAniUnit.imgPath + "/" + Index;
			}
			else	
			{
			 	imgname =m_CurPetAniUnit.imgPath + "/0" + Index;
			}
			Index++;
			// Index wraps after the last frame, so with 4 images the frames cycle 00, 01, 02, 03,
			// 00 and onward until the tick count ends the run.
			if (Index ==m_CurPetAniUnit.imageCount)
				Index =0;

			if (m_CurTexture ==null)
				return;
			if(m_TextureDic.ContainsKey(imgname))
			{
				m_CurTexture.mainTexture =m_TextureDic[imgname];
			}
			else
			{
				Texture2D tex = IHelp.GetResManager().CreateResource(imgname, false)as Texture2D;
			    if (tex!=null)
			    {
				    m_CurTexture.mainTexture =tex;
					m_TextureDic[imgname]=tex;
			    }
				else
				{
					// When the resource manager returns no Texture2D, the helper sets the icon
					// using the stored scale; such paths are not cached.
					CMiscHelp.SetTextureIcon(m_CurTexture, imgname, m_CurScale);
				}
			}
			if (m_CurTexture.gameObject.activeSelf == false)
			{
				m_CurTexture.gameObject.SetActive(true);	
			}			
			// With allTime 2, the second tick shows its frame and then hides the texture and ends
			// the run.
			if (runtimes>=m_CurPetAniUnit.allTime)
			{
				m_CurTexture.gameObject.SetActive(false);
				if (m_TimerIndex!=-1)
				{
					CTimerManager.GetInstance().KillTimer(m_TimerIndex);
				}
				m_TimerIndex=-1;
				if (m_petaniover!=null)
					m_petaniover();
			}
		}
	}
}
