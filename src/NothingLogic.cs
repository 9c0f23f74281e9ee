using UnityEngine;

public class NothingLogic : MonoBehaviour
{
    public void ContinueFromIAPPanel()
    {
        GetComponent<GameLevel>().ShowDialogue("nothing_after_support");
    }
}
