using System;
using System.Collections.Generic;
using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    /// <summary>
    /// Workshop compose and decompose replies, handed to CFragmentManager.
    /// </summary>
    public static class cbFragment
    {
        /// <summary>
        /// A count, then fragment id and the clothing id it makes, for each fragment.
        /// </summary>
        public static void cbReponseComposeMultiFormula(CDataArray msg)
        {
            int pos = 0;
            int count = msg.GetInt(++pos, 0);
            for (int i = 0; i < count; ++i)
            {
                int fragmentID = msg.GetInt(++pos, 0);
                CFragmentManager.GetInstance().GetClothFragment()[fragmentID] = msg.GetInt(++pos, 0);
            }
            CFragmentManager.GetInstance().IsNeedRefreshAll = true;
        }

        /// <summary>
        /// Target id, a count of formulas, then for each its fee type, fee, a count of fragments
        /// and each fragment's id and the number needed.
        /// </summary>
        public static void cbResponseComposeFormula(CDataArray msg)
        {
            int pos = 0;
            int destID = msg.GetInt(++pos, 0);
            int count = msg.GetInt(++pos, 0);
            List<CFormula> formulas = new List<CFormula>();
            for (int i = 0; i < count; ++i)
            {
                CFormula formula = new CFormula(destID);
                formula.FeeType = (enumCurrencyType)msg.GetInt(++pos, 0);
                formula.FeeCount = msg.GetInt(++pos, 0);
                int fragments = msg.GetInt(++pos, 0);
                for (int j = 0; j < fragments; ++j)
                {
                    CFragment fragment = new CFragment(msg.GetInt(++pos, 0));
                    formula.AddFragment(fragment, msg.GetInt(++pos, 0));
                }
                formulas.Add(formula);
            }
            CFragmentManager.GetInstance().AddFormula(destID, formulas);
            CFragmentManager.GetInstance().IsComposeFormulaReceived = true;
        }

        /// <summary>
        /// As a compose formula, for the bag item being taken apart.
        /// </summary>
        public static void cbResponseDecomposeFormula(CDataArray msg)
        {
            cbResponseComposeFormula(msg);
            CFragmentManager.GetInstance().IsComposeFormulaReceived = false;
            CFragmentManager.GetInstance().IsDecomposeFormulaReceived = true;
        }

        static void OnResult(CDataArray msg, string action)
        {
            int result = msg.GetInt(1, -1);
            CMsgManager.GetInstance().PushHintUseTextHelp(String.Concat(action, "_result_", result), true);
            if (0 == result)
            {
                CFragmentManager.GetInstance().IsNeedRefreshAll = true;
            }
        }

        public static void cbResponseCompose(CDataArray msg)
        {
            OnResult(msg, "workshop_compose");
        }

        public static void cbResponseDecompose(CDataArray msg)
        {
            OnResult(msg, "workshop_decompose");
        }
    }
}
