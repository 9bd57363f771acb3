/*
 * When clicked, plays the arrow animation and, if a target and a non-empty message name are both
 * set, sends that message, tolerating a target with no receiver.
 */
using UnityEngine;

public class GenericArrow : MonoBehaviour {
    
	// Messages and message targets when clicked
	public GameObject clickedMessageTarget;
	public string messageName;
    
    const string ANIMATION_NAME = "SteelArrowMove";
    Animation mArrowAnim;

	void Start()
	{
        mArrowAnim = GetComponent<Animation>();
	}

    void OnMouseUpAsButton()
    {
        mArrowAnim.Play(ANIMATION_NAME);
		if (clickedMessageTarget != null && !string.IsNullOrEmpty(messageName))
		{
			clickedMessageTarget.SendMessage(messageName, SendMessageOptions.DontRequireReceiver);
		}
    }
}
