/*
 * On mouse release, sends OnClick to this GameObject's components, and having no receiver is no
 * error.
 */
using UnityEngine;

namespace I2.Loc
{
	public class SimpleButton : MonoBehaviour
	{
		public void OnMouseUp()
		{
			gameObject.SendMessage ("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
