/*
 * Holds inspector-assigned shader references on a scene object.
 */
using UnityEngine;

public class BLShaderDatabase : MonoBehaviour 
{
	public Shader[] shaders;
}
