/*
 * Adds the component to LocalizationManager's parameter managers while it is enabled.
 * GetParameterValue returns null here and can be overridden.
 */
using UnityEngine;

namespace I2.Loc
{
	public class RegisterGlobalParameters : MonoBehaviour, ILocalizationParamsManager
	{
		public virtual void OnEnable  () 
		{
            // The check prevents duplicate entries and repeated LocalizeAll calls.
            if (!LocalizationManager.ParamManagers.Contains(this))
            {
                LocalizationManager.ParamManagers.Add(this);
                LocalizationManager.LocalizeAll(true);
            }
		}

		public virtual void OnDisable ()
		{
            LocalizationManager.ParamManagers.Remove(this);
        }

        public virtual string GetParameterValue (string ParamName)
        {
            return null;
        }
	}
}
