/*
 * Passes a queue slot's close click, with its slot index, to the queue view.
 */
using UnityEngine;

public class ClickQueueItemClose : MonoBehaviour {

    public CustomMapQueueView View;
    public int index;

	public void Start () {
	
	}

    public void OnClick()
    {
        View.HandleCloseClick(index);
    }
}
