/*
 * Loads the scene named by level as soon as the object starts.
 */
using UnityEngine;

public class ChangeScene : MonoBehaviour
{
	public string level;
	
	public void Start(){
        Application.LoadLevel(level);
    }
}
