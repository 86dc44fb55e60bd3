/*
 * Plain holder pairing a head box name with its effect string.
 */
namespace ZaldaDor.Logic
{   
    public class HeadBoxInfo {
         public string headBoxName;
       public string headBoxEffect;
    }
}
