/*
 * Static helpers that remove predicate matches in place from a LinkedList or List, test whether
 * every character of a string is at most 127, and move an existing BetterList item to the end or
 * append it if absent.
 */
using System;
using System.Collections.Generic;

namespace ZaldaDor.Framework.Misc
{
    public class CAlgorithmHelp
    {
        //从链表中移除所有满足条件的元素
        public static bool RemoveSpecial<T>(LinkedList<T> list, Predicate<T> fun)
        {
            // False means either invalid arguments or that nothing matched.
            if (null == list || null == fun) return false;
            bool ret = false;
            LinkedListNode<T> iter = list.First;
            while (null != iter)
            {
                if (fun(iter.Value))
                {
                    ret = true;
                    // The previous node is saved before removal; the walk resumes at temp.Next, or
                    // at list.First when the head was removed.
                    LinkedListNode<T> temp = iter.Previous;
                    list.Remove(iter);
                    if (null == temp)
                        iter = list.First;
                    else
                        iter = temp.Next;
                }
                else
                {
                    iter = iter.Next;
                }
            }
            return ret;
        }

        //判断字符串是否只含有ASCII字符
        public static bool IfStringOnlyAlpha(string strVal)
        {
            // Null or empty strings count as ASCII-only.
            if (string.IsNullOrEmpty(strVal)) return true;
            for (int i = 0; i < strVal.Length; ++i)
            {
                if (127 < strVal[i])
                {
                    return false;
                }
            }
            return true;
        }

        //从列表中移除所有满足条件的元素
        public static bool RemoveSpecial<T>(List<T> list, Predicate<T> fun)
        {
            // Unlike the LinkedList overload, any non-null input returns true, even when nothing
            // matched.
            if (list == null || fun == null) return false;
            int index = 0;
            while (index < list.Count)
            {
                if (fun(list[index]))
                {
                    // The next element shifts into index, so the loop repeats without advancing.
                    list.RemoveAt(index);
                    continue;
                }
                ++index;
            }
            return true;
        }

        //不破坏顺序的向BetterList中插入元素
        public static void InsertSpecial<T>(global::BetterList<T> list, T item)
        {
            int index = 0;
            for (; index < list.size; ++index)
            {
                if (list[index].Equals(item)) break;
            }
            if (list.size == index)
            {
                // Item not found, so it is appended.
                list.Add(item);
                return;
            }
            // Found, so later elements shift left over it and the item goes last; [a,b,c] with b
            // becomes [a,c,b].
            while (index < list.size - 1)
            {
                list[index] = list[index + 1];
                ++index;
            }
            list[list.size - 1] = item;
        }
    }
}
