/*
 * A component holding just one public LanguageSource reference, Source.
 */
using I2.Loc;
using UnityEngine;

namespace I2.Loc
{
	public class LanguagePopup : MonoBehaviour
	{
		public LanguageSource Source;
	}
}
