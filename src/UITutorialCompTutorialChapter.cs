/*
 * Shows a chapter title card when the row's ImgGuide_Path names a start-define entry whose
 * PrefabPath matches PREFAB_NAME, ignoring case.
 */
using System;
using TBL;
using UnityEngine;
using UnityEngine.UI;
using TutorialTable = TBL.TutorialTable;


    public class UITutorialCompTutorialChapter : UITutorialCompBase
    {
        public const string PREFAB_NAME = "UIBattleTutorialChapter";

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

            if(_tbl == null)
            { return; }

            // ImgGuide_Path holds a numeric id as text, which is trimmed, converted and used to
            // look up a TutorialStratDefine row. ImgGuide_Type is not checked, so the PrefabPath
            // match alone decides between this piece and the start screen piece that reads the
            // same table.
            int tid = Util.ConvertToInt32(_tbl.ImgGuide_Path.Trim());
            var tblTemp = TBL.Container<TBL.TutorialTable.TutorialStratDefineManager, TBL.TutorialTable.TutorialStratDefine, int>.GetData(tid);

            if (tblTemp == null)
            {
                return;
            }

            if(string.IsNullOrEmpty(tblTemp.PrefabPath))
            {return;}

            if(!Util.EqualIgnoreCase(tblTemp.PrefabPath, PREFAB_NAME))
            {
                return;
            }

            gameObject.SetActive(true);
            m_stage_Num.text = tblTemp.Stage_Num;
            m_title.text = TableUtil.GetString(tblTemp.Title_text);
        }
    }
