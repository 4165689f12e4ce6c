/*
 * Runs each rendered camera frame through the assigned material using Graphics.Blit.
 */
using UnityEngine;

public class CameraPosprocess : MonoBehaviour {
	public Material mat;
	
	void OnRenderImage(RenderTexture src, RenderTexture dest) {
			Graphics.Blit(src, dest, mat);
	}
}
