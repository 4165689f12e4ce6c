/*
 * Empty MonoBehaviour base class with no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;


public class BaseController : MonoBehaviour 
{
	public BaseController() {

	}
}
