using UnityEngine;

public class HappyLogic : MonoBehaviour
{
    public void ShowDialogueSecondPart()
    {
        GetComponent<GameLevel>().ShowDialogue("happy_dialogue_second_part");
    }
}
