using UnityEngine;
using System.Collections;

// Crowd control on a character: a Catch hit holds it in Catch for CATCH_TIME seconds.
public class CONSkillCC : MonoBehaviour
{
    public const float CATCH_TIME = 1f;

    public CONCharacter _myEn;

    public void addBD(BaseHitData inData)
    {
        if (inData._hitType == eHitType.Catch)
        {
            _myEn.setStatus(eCharacterStatus.Catch);
            StartCoroutine(catchOut());
        }
    }

    IEnumerator catchOut()
    {
        yield return new WaitForSeconds(CATCH_TIME);
        _myEn.setStatus(eCharacterStatus.CatchOut);
    }
}
