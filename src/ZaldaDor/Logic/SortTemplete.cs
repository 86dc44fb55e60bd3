/*
 * Compares two objects by one or more keys, each given as a SortKeyInfo pair of values plus a
 * direction. SortFunctor turns a single pair into -1, 0 or 1, flipping the sign for descending
 * order. SortFunctor2 to SortFunctor5 skip null keys and let the first key whose values differ
 * decide, falling through to the later keys on a tie.
 */
using System;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// LKV and RKV are the key values of the left and right object being compared. IsAscend
    /// defaults to true.
    /// </summary>
    public class SortKeyInfo<T> where T:IComparable<T>
    {
        public T                    LKV;
        public T                    RKV;
        public bool                 IsAscend;

        public SortKeyInfo()
        {
            LKV = default(T);
            RKV = default(T);
            IsAscend = true;
        }

        public SortKeyInfo(T lVal, T rVal, bool isAscend)
        {
            LKV = lVal;
            RKV = rVal;
            IsAscend = isAscend;
        }
    }

    public static class CSortTemplete
    {
        /* 注意：
         * 该排序函数所依赖的类 T 必须满足：
         * 1、实现了 IComparable 接口；
         * 2、自定义类T具有自已的默认构造函数；
         * 3、T 类的CompareTo接口会被调用，该接口返回值的基本约定：
         * (1)、lval < rval : return -1;
         * (2)、lval == rval: return 0;
         * (3)、Ival > rval : return 1;
         * 对于排序结果，升序或是降序，与CompareTo的返回值无绝对联系。
        */

        public static int SortFunctor<T>(SortKeyInfo<T> keyInfo) where T : IComparable<T>
        {
            // A null key counts as a tie, which also ends the recursion of the multi-key versions
            // when all their keys are null.
            if (keyInfo == null)
            {
                return 0;
            }

            // LKV must be non-null when T is a reference type, because CompareTo is called on it.
            int result = keyInfo.LKV.CompareTo(keyInfo.RKV);
            if (result != 0)
            {
                if (keyInfo.IsAscend)
                {
                    // Any CompareTo magnitude is reduced to its sign. Example: LKV 3 and RKV 5
                    // give a negative result, which becomes -1 ascending and 1 descending.
                    result = (result < 0) ? -1 : 1;
                }
                else
                {
                    result = (result < 0) ? 1 : -1;
                }
            }
            return result;
        }
        public static int SortFunctor2<T>(SortKeyInfo<T> keyFirst, SortKeyInfo<T> keySecond) where T : IComparable<T>
        {
            if (keyFirst == null)
            {
                return SortFunctor<T>(keySecond);
            }

            if (keySecond == null)
            {
                return SortFunctor<T>(keyFirst);
            }

            // Only the first key's tie is tested here. If it differs, SortFunctor maps that
            // difference; otherwise the second key decides.
            if (keyFirst.LKV.CompareTo(keyFirst.RKV) != 0)
            {
                return SortFunctor<T>(keyFirst);
            }

            return SortFunctor<T>(keySecond);
        }
        /// <summary>
        /// Null keys are removed one at a time by calling the two-key version with the remaining
        /// two, which keeps the relative order of the others.
        /// </summary>
        public static int SortFunctor3<T>(SortKeyInfo<T> keyFirst, SortKeyInfo<T> keySecond, SortKeyInfo<T> keyThird) where T : IComparable<T>
        {
            if (keyFirst == null)
            {
                return SortFunctor2<T>(keySecond, keyThird);
            }

            if (keySecond == null)
            {
                return SortFunctor2<T>(keyFirst, keyThird);
            }

            if (keyThird == null)
            {
                return SortFunctor2<T>(keyFirst, keySecond);
            }

            if (keyFirst.LKV.CompareTo(keyFirst.RKV) != 0)
            {
                return SortFunctor<T>(keyFirst);
            }

            // Example: keys (level 10 vs 10, ascending), (score 7 vs 9, descending), then any
            // third key. The first key ties, SortFunctor2 finds the second differs and returns 1,
            // so the left object sorts after the right one.
            return SortFunctor2<T>(keySecond, keyThird);
        }
        public static int SortFunctor4<T>(SortKeyInfo<T> keyFirst, SortKeyInfo<T> keySecond, SortKeyInfo<T> keyThird, SortKeyInfo<T> keyFourth) where T : IComparable<T>
        {
            if (keyFirst == null)
            {
                return SortFunctor3<T>(keySecond, keyThird, keyFourth);
            }

            if (keySecond == null)
            {
                return SortFunctor3<T>(keyFirst, keyThird, keyFourth);
            }

            if (keyThird == null)
            {
                return SortFunctor3<T>(keyFirst, keySecond, keyFourth);
            }

            if (keyFourth == null)
            {
                return SortFunctor3<T>(keyFirst, keySecond, keyThird);
            }

            if (keyFirst.LKV.CompareTo(keyFirst.RKV) != 0)
            {
                return SortFunctor<T>(keyFirst);
            }

            return SortFunctor3<T>(keySecond, keyThird, keyFourth);         
        }
        /// <summary>
        /// Same scheme extended to five keys. With every key null, the chain reduces to
        /// SortFunctor(null) and returns 0.
        /// </summary>
        public static int SortFunctor5<T>(SortKeyInfo<T> keyFirst, SortKeyInfo<T> keySecond, SortKeyInfo<T> keyThird, SortKeyInfo<T> keyFourth, SortKeyInfo<T> keyFifth) where T : IComparable<T>
        {
            if (keyFirst == null)
            {
                return SortFunctor4<T>(keySecond, keyThird, keyFourth, keyFifth);
            }

            if (keySecond == null)
            {
                return SortFunctor4<T>(keyFirst, keyThird, keyFourth, keyFifth);
            }

            if (keyThird == null)
            {
                return SortFunctor4<T>(keyFirst, keySecond, keyFourth, keyFifth);
            }

            if (keyFourth == null)
            {
                return SortFunctor4<T>(keyFirst, keySecond, keyThird, keyFifth);
            }

            if (keyFifth == null)
            {
                return SortFunctor4<T>(keyFirst, keySecond, keyThird, keyFourth);
            }

            if (keyFirst.LKV.CompareTo(keyFirst.RKV) != 0)
            {
                return SortFunctor<T>(keyFirst);
            }

            return SortFunctor4<T>(keySecond, keyThird, keyFourth, keyFifth); 
        }
    }
}
