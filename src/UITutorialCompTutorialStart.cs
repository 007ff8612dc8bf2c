/*
 * Shows the tutorial start screen with its title and stage number. This happens for rows whose
 * ImgGuide_Type is 4 and whose referenced start-define entry has a PrefabPath equal to
 * PREFAB_NAME, ignoring case.
 */
using System;
using TBL;
using UnityEngine;
using UnityEngine.UI;
using TutorialTable = TBL.TutorialTable;


    public class UITutorialCompTutorialStart : UITutorialCompBase
    {
        public const string PREFAB_NAME = "UIBattleTutorialStart";

        [SerializeField]
        TutorialTable.TutorialStratDefine m_tblTutStart;

        Text m_title;
        Text m_stage_Num;
        bool m_inited = false;

        public override void InitOnce(eTutorialComponentID _id)
        {
            if(m_inited)
            { return; }

            m_ResType = _id;

            m_title = transform.FindChild<Text>("Title_text");
            m_stage_Num = transform.FindChild<Text>("Stage_Num");
            m_inited = true;
        }

        public override void Show(TutorialTable.Tutorial _tbl)
        {
            gameObject.SetActive(false);

            if (_tbl == null)
            { return; }

            if(_tbl.ImgGuide_Type != 4)
            {
                return;
            }

            int tid = Util.ConvertToInt32(_tbl.ImgGuide_Path.Trim());
            m_tblTutStart = TBL.Container<TBL.TutorialTable.TutorialStratDefineManager, TBL.TutorialTable.TutorialStratDefine, int>.GetData(tid);

            if (m_tblTutStart == null)
            {
                return;
            }

            if(string.IsNullOrEmpty(m_tblTutStart.PrefabPath))
            {return;}

            if(!Util.EqualIgnoreCase(m_tblTutStart.PrefabPath, PREFAB_NAME))
            {return;}

            gameObject.SetActive(true);

            // Title_text is a string key resolved through TableUtil.GetString, while Stage_Num is
            // shown as stored.
            m_title.text = TableUtil.GetString(m_tblTutStart.Title_text);
            m_stage_Num.text = m_tblTutStart.Stage_Num;
        }
    }
