/*
 * Loads gift packages from the text/giftbag resource into a map keyed by name, one CGiftPackage
 * per INI section. It then returns the list that matches the main role's sex. Each item entry in a
 * section holds four comma-separated fields: config id, amount, valid value and sex.
 */
using System;
using System.Collections.Generic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Ini;


using ZaldaDor.Logic;
namespace ZaldaDor.Logic
{
    internal class CGiftCfg : ITextBase
    {
        //礼包名，礼物数组
		private Dictionary<string, CGiftPackage> m_gift_config;

        private static CGiftCfg s_Instace;

        public static CGiftCfg GetInstance()
        {
            if (s_Instace == null)
            {
                s_Instace = new CGiftCfg();
            }
            return s_Instace;
        }
		
		private CGiftCfg()
		{
			m_gift_config = new Dictionary<string, CGiftPackage>();
			//加载数据时，会传入"text/giftbag"名字到OnLoad函数中
			PushTask("text/giftbag");
		}
		
		public CAwardList GetGiftArray( string gift_name )
		{
			CGiftPackage value = null;
			if( m_gift_config.TryGetValue(gift_name,out value) )
			{
				if( value != null )
					return value.Get();
			}
			
			// Unknown names give null.
			return null;
		}

        public override void Clear()
        {
            m_gift_config.Clear();
        }

        //获取文本文件的括号名以及括号中的内容
        protected override bool OnLoad(string loadedObj, int userData)
        {
            try
            {
				CIniFile file = new CIniFile();
				
                //loadedObj是text/giftbag文件中的所有有效内容，包括括号名以及括号中的内容， 
                //如：30073[换换新活动12月]
				//12,1,10,0,8***END***
                file.LoadText(loadedObj);

				for ( int i = 0, total = file.GetSectionCount(); i < total; i++)
				{
					var section = file.GetSection(i);
					var count = section.GetItemCount();
					var package = new CGiftPackage();

					for (int j = 0; j < count; ++j)
					{
						var item = section.GetItem(j);
						// Keys other than item are ignored, and values whose field count is not
						// exactly four are skipped.
						if (string.Compare("item", item.strKey) == 0 )
						{
							string[] gift_config = item.strValue.Split(',');
							if( gift_config != null && 4 == gift_config.Length )
							{
								int config_id = 0;
								int num = 0;
								int valid = 0;
								int sex = 2;
								CMiscHelp.ToInt( gift_config[0], ref config_id );
								CMiscHelp.ToInt( gift_config[1], ref num );
								CMiscHelp.ToInt( gift_config[2], ref valid );
								// Only the first character of the sex field is passed on. An empty
								// field throws, and the catch below then ends the load.
								CMiscHelp.ToInt( gift_config[3][0], ref sex );
								
								CAwardItem gift = new CAwardItem( config_id, num, valid, sex );
								package.Add( new CAwardItem[]{gift} );
							}
						}                       
                    }


					// A repeated section name makes Add throw. The catch logs it, and later
					// sections are not loaded.
					m_gift_config.Add( section.strName, package );
				}
            }
            catch (Exception ex)
            {
                 IHelp.GetLogManager().LogFile(ex.ToString());
            }

            // Returns true even after a logged exception.
            return true;
        }
    }
}
