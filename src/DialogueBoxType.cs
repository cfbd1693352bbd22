/*
 * Names the dialogue box styles, starting with a lowercase none value.
 */
using UnityEngine;
using UnityEngine.UI;

public enum DialogueBoxType
{
    none, conversation, information, popupInformation, illustration, narration
}
