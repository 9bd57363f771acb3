/*
 * Builds an InControl device profile from a JSON string: LitJson fills a JsonLoadedInformation,
 * and the constructor copies its name, platform, sensitivity and dead zone into the profile. Each
 * JsonControlMapping then becomes an InputControlMapping; button entries use ButtonValue, and
 * analog entries use AnalogValue plus source and target ranges.
 */
using UnityEngine;
using System.Collections.Generic;


namespace InControl{
	public class JsonLoadedProfile : UnityInputDeviceProfile {
		
		// Use this for initialization
		public JsonLoadedProfile(string aInfo){
			JsonLoadedInformation loadedInfo = LitJson.JsonMapper.ToObject<JsonLoadedInformation>(aInfo);
			Name = loadedInfo.Name;
			Meta = loadedInfo.Name;
			// Each of these arrays holds just the single value taken from the JSON.
			SupportedPlatforms = new string[]{loadedInfo.Platform};
			JoystickNames = new string[]{loadedInfo.Name};
			
			Sensitivity = loadedInfo.Sensitivity;
			LowerDeadZone = loadedInfo.LowerDeadZone;
			
			List<InputControlMapping> controlMappings = new List<InputControlMapping>();
			// Both mapping lists must be present in the JSON, since Count is read on each.
			for(int i = 0; i < loadedInfo.ButtonMappings.Count; i ++){
				JsonControlMapping mapping = loadedInfo.ButtonMappings[i];
				controlMappings.Add(
					new InputControlMapping(){
						Handle = mapping.Handle,
						Target = (InputControlType)mapping.Target,
						Source = Button(mapping.ButtonValue)
					}
				);
			}
			ButtonMappings = controlMappings.ToArray();
			
			// ToArray has already copied the button mappings, so the list can be emptied and
			// reused for the analog ones.
			controlMappings.Clear();
			for(int i = 0; i < loadedInfo.AnalogMappings.Count; i ++){
				JsonControlMapping mapping = loadedInfo.AnalogMappings[i];
				controlMappings.Add(
					new InputControlMapping(){
						Handle = mapping.Handle,
						Target = (InputControlType)mapping.Target,
						Source = Analog(mapping.AnalogValue),
						SourceRange = new InputControlMapping.Range(){Minimum = mapping.SourceRangeMin, Maximum = mapping.SourceRangeMax},
						TargetRange = new InputControlMapping.Range(){Minimum = mapping.TargetRangeMin, Maximum = mapping.TargetRangeMax}
					}
				);
			}
			AnalogMappings = controlMappings.ToArray();
		}
	}
	
	public class JsonLoadedInformation{
        public string Name;
        public string Platform;
		
		public float Sensitivity;
		public float LowerDeadZone;
		
		public List<JsonControlMapping> ButtonMappings;
		public List<JsonControlMapping> AnalogMappings;
	}
	
	public class JsonControlMapping{
		public string Handle;
		/// <summary>
		/// Stays -1 when the JSON omits the field, and is passed to Button or Analog unchanged.
		/// </summary>
		public int ButtonValue = -1;
		public int AnalogValue = -1;
		/// <summary>
		/// Numeric InputControlType value, cast directly with no range check.
		/// </summary>
		public int Target;
		
		public float SourceRangeMin;
		public float SourceRangeMax;
		public float TargetRangeMin;
		public float TargetRangeMax;
	}
}
