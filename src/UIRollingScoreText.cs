/*
 * Rolling score shown in a Text component. The update action writes each step with N0 formatting,
 * so 12345 reads as 12,345 in an English culture, and SetScore writes its value at once.
 */
using UnityEngine;
using UnityEngine.UI;

// mmr 숫자 변경 롤링. 금액 비슷.
[RequireComponent(typeof(Text))]
public class UIRollingScoreText : UIRollingScore
{
    //========================
    Text m_text;
    bool is_inited = false;

    //========================
    public void InitOnce()
    {
        if (is_inited)
            return;

        m_text = GetComponent<Text>();
        m_updateAction = (int _score) => { m_text.text = _score.ToString("N0"); };

        is_inited = true;
    }

    //============================
    // this.m_text.text 에 삭 바로 넣어준다.
    public override void SetScore(int _score)
    {
        InitOnce();
        base.SetScore(_score);
        m_text.text = _score.ToString("N0");
    }

    //============================
    // 롤링 진행.
    public override int SetRollingScore(int _score, float _maxDuration, float _delay)
    {
        // m_updateAction is set here before the base class starts rolling; without it, steps would
        // not reach the text.
        InitOnce();
        return base.SetRollingScore(_score, _maxDuration, _delay);
    }
}
