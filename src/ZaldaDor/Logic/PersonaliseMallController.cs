/*
 * Defines CPersonalItemData, whose integer fields start at 0 and whose itemTag starts at
 * ItemTag.COUNT. It also defines CPersonaliseMallController, a singleton created on the first
 * GetInstance call that has no other members.
 */
namespace ZaldaDor.Logic
{
  public class CPersonalItemData
  {
    public int modelID;
    public int itemSeverID;
    public int itemPrice;
    public int itemDiamond;
    public int itemLife;
    public ItemTag itemTag;

    public CPersonalItemData()
    {
      modelID = 0;
      itemSeverID = 0;
      itemPrice = 0;
      itemDiamond = 0;
      itemLife = 0;
      itemTag = ItemTag.COUNT;
    }
  }

  /// <summary>
  /// 个性化商城控制器
  /// </summary>
  public class CPersonaliseMallController
  {
    private static CPersonaliseMallController s_instance;
    public static CPersonaliseMallController GetInstance()
    {
      if (s_instance != null)
      {
        return s_instance;
      }

      s_instance = new CPersonaliseMallController();

      return s_instance;
    }
  }
}
