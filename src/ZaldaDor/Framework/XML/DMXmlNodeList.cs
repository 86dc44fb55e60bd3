/*
 * Extends BetterList with XML-style lookups. Count and Item read the backing buffer directly, and
 * the Find methods scan the first size entries by node name.
 */
namespace ZaldaDor.Framework.XML
{
    public class DMXmlNodeList : BetterList<DMXmlNode>
    {
        public int Count
        {
            get { return size; }
            private set { }
        }

        public DMXmlNode Item(int index) // mimic
        {
            return buffer[index]; // 返回的是引用!
        }

        public DMXmlNode FindNode(string nodeName)
        {
            for (int i = 0; i < size; i++)
            {
                // Returns the first match in list order, or null when nothing matches.
                if (buffer[i].IsNodeName(nodeName))
                {
                    return buffer[i];
                }
            }

            return null;
        }

        public DMXmlNodeList FindNodeList( string nodeName )
        {
            // Always returns a new list, which is empty when nothing matches. It holds the same
            // node references as this list.
            DMXmlNodeList ret = new DMXmlNodeList();

            for (int i = 0; i < size; i++)
            {
				if (buffer[i].IsNodeName(nodeName))
                {
                    ret.Add(buffer[i]);
                }
            }

            return ret;
        }

        public DMXmlNode Pop()
        {
            // Takes the last entry by shrinking size and leaves the slot uncleared. On an empty
            // list the index is -1 and the access throws.
            DMXmlNode ret = buffer[size - 1];
            size--;
            return ret;
        }
    }
} // end of namespace
