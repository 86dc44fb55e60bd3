/*
 * Holds per-player beat key data: the live combo and last result, per-section scores and counts,
 * and totals for a whole game. Scores are kept in CEncrptHelp_Int behind int properties.
 * CCompare_SectionLower orders section entries for ranking, highest score first. Score ties are
 * broken by user id in qualifying games. Otherwise they are broken by each player's "Fashion" net
 * property from the scene role, then by user id.
 */
using System.Collections.Generic;
using System.Collections;

using ZaldaDor.Framework.Misc;

namespace ZaldaDor.DanceMode {
    public class CRoleBeatKeyData_Active {
        public int _combo;
        public enumJudgeResult _playResult;

        public CRoleBeatKeyData_Active()
        {
            _combo = 0;
            _playResult = enumJudgeResult.KEY_INIT;
        }
    }

    public class CRoleBeatKeyData_Section {
        public CRoleBeatKeyData_Section() {
            _scoreEncrpt = new CEncrptHelp_Int();
            _score = 0;
        }

        private CEncrptHelp_Int _scoreEncrpt;
        public int _score{
            get {
                return _scoreEncrpt.Get();
            }
            set {
                _scoreEncrpt.Set(value);
            }
        }

        public long _userId;
        public int _perfectCnt;
        public int _coolCnt;
        public int _hitCnt;
        public int _missCnt;
    }

    public class CRoleBeatKeyData_Total {
        public CRoleBeatKeyData_Total()
        {
            _scoreEncrpt = new CEncrptHelp_Int();
            score = 0;
        }

        private CEncrptHelp_Int _scoreEncrpt;
        public int score{
            get {
                return _scoreEncrpt.Get();
            }
            set {
                _scoreEncrpt.Set(value);
            }
        }

        public long userId;
        public int winCount;
        public string userName;
        public int maxCombo;
    }

    public class CCompare_SectionLower : IComparer<CRoleBeatKeyData_Section> {
        public int Compare(CRoleBeatKeyData_Section lhs, CRoleBeatKeyData_Section rhs) {
            // Returning -1 puts lhs first, so higher scores move to the front. For example, 900
            // against 700 gives -1.
            if ( lhs == rhs ) return 0;
            
            if ( lhs._score != rhs._score )
                return lhs._score > rhs._score ? -1 : 1;
            
            // NOTES: added for qualifying games
            if (CQualifyingManager.GetInstance().IsQualifyingGame)
            {
                // The larger user id sorts first.
                return lhs._userId >= rhs._userId ? -1 : 1;
            }

            ZaldaDor.Framework.Scene.ISceneRole lshRole = IHelp.GetSceneManager().FindRoleByUserID(lhs._userId);
            ZaldaDor.Framework.Scene.ISceneRole rshRole = IHelp.GetSceneManager().FindRoleByUserID(rhs._userId);
            // A player with no role in the scene counts as 0, so any positive value sorts ahead of
            // that player.
            int lshRoleFashionId = (null != lshRole) ? lshRole.GetNetProperty().GetInt("Fashion", 0) : 0;
            int rshRoleFashionId = (null != rshRole) ? rshRole.GetNetProperty().GetInt("Fashion", 0) : 0;
            if (lshRoleFashionId != rshRoleFashionId)
                return lshRoleFashionId > rshRoleFashionId ? -1 : 1;

            return lhs._userId >= rhs._userId ? -1 : 1;
        }
    }
}
