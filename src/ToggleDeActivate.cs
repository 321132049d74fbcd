/*
 * A singleton that holds the UIToggle children found at Start and sets them by object name. The
 * named toggle keeps its value, or is set to false when isActive is true. Every other toggle is
 * set to true.
 */
using UnityEngine;

public class ToggleDeActivate : MonoBehaviour 
{
	
	private UIToggle[] toggleMas;
	
	private static ToggleDeActivate instance=null;
	
	/// <summary>
	/// When no instance exists, this creates a bare GameObject with the component, and that object
	/// has no toggle children.
	/// </summary>
	public static ToggleDeActivate Instance {
		get{
			if(instance==null)
			{
				instance = new GameObject("ToggleDeActivate").AddComponent<ToggleDeActivate>();
			}
			return instance;
		}
	}	
	
	private void Awake()
	{
		// A second instance destroys its own GameObject immediately, so the first instance stays
		// the singleton.
		if(instance)
		{
			DestroyImmediate(this.gameObject);
		}
		else
		{
			instance=this;
		}
	}
	
	private void Start()
	{
		toggleMas=transform.GetComponentsInChildren<UIToggle>();
	}	

	public void ActivateToggle(string buttonName)
	{
		ActivateToggle(buttonName,false);
	}
	
	public void ActivateToggle(string buttonName,bool isActive)
	{
		// toggleMas stays null until Start runs, and until then this call changes nothing.
		if (toggleMas != null)
		{
			for (int i = 0; i < toggleMas.Length; i++) 
			{
				if(buttonName==toggleMas[i].gameObject.name)
				{
					if(!isActive){
						toggleMas[i].value=toggleMas[i].value;
					}else{
						toggleMas[i].value=!isActive;
					}					
				}
				else
				{
					toggleMas[i].value=true;
				}
			}
		}
	}  
	
	public void OnDeActivateAllToggle()
	{
		for (int i = 0; i < toggleMas.Length; i++) 
		{				
			toggleMas[i].value=true;
		}
	}
}
