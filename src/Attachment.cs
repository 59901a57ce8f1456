/*
 * Links an attachment's model object to its data asset.
 */
using UnityEngine;

public class Attachment : MonoBehaviour
{
	public GameObject model;
	public AttachmentData data;
}
