using UnityEngine;

public class EvaluationWindow : MonoBehaviour
{
    public void SetJapaneseEvaluation(int int1, int int2, string string1, string string2, string string3, string string5, string string4)
    {
    }

    public void SetEnglishEvaluation(int int1, int int2, string string1, string string2, string string3, string string5, string string4)
    {
    }
}
