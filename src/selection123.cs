/*
 * Sets up the scene at start from the shared selection value, showing the city, the ground, or
 * only the floor mesh, and then starts loading ads. Buttons switch between two cameras, hide the
 * banner and show a video ad on pause, and show a video ad before returning to scene index 0.
 */
using UnityEngine;

public class selection123 : MonoBehaviour {
	
	public GameObject city;
	public GameObject ground;
	
	public GameObject cam1;
	public GameObject cam2;
	
	// Use this for initialization
	void Start () {
		// Values other than 1, 2 or 3 match no branch, so the objects keep their editor state.
		if (GameManager.Instance.Selection ==1)
		{
			city.SetActive (true);
			ground.SetActive (false);
			
			GameObject.Find("Floor").GetComponent<MeshRenderer> ().enabled = false;
		}
		
		if (GameManager.Instance.Selection ==2)
		{
			city.SetActive (false);
			ground.SetActive (true);
			
			GameObject.Find("Floor").GetComponent<MeshRenderer> ().enabled = false;
			
		}
		
		if (GameManager.Instance.Selection ==3)
		{
			city.SetActive (false);
			ground.SetActive (false);
			
			GameObject.Find("Floor").GetComponent<MeshRenderer> ().enabled = true;
		}
		// Only the banner is shown here; the other formats are preloaded, and home and pauseads
		// later show the video one.
		Tapdaq.AdManager.RequestBanner(Tapdaq.TDMBannerSize.TDMBannerSmart);
		Tapdaq.AdManager.ShowBanner(Tapdaq.TDBannerPosition.Bottom);
		Tapdaq.AdManager.LoadInterstitial("iads");
		Tapdaq.AdManager.LoadVideo("vads");
		Tapdaq.AdManager.LoadRewardedVideo("rads");
	}
	
	public void home()
	{
		Tapdaq.AdManager.ShowVideo("vads");
		Application.LoadLevel(0);
	}

	public void camerabutton()
	{
		GameObject.Find ("Camera1").GetComponent<Camera>().enabled = false;
		cam1.SetActive(false);
		cam2.SetActive (true);
	}

	public void camerabutton2()
	{
		cam1.SetActive(true);
		GameObject.Find ("Camera1").GetComponent<Camera>().enabled = true;
		cam2.SetActive (false);
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void pauseads()
	{
		Tapdaq.AdManager.HideBanner();
		Tapdaq.AdManager.ShowVideo("vads");
	}
}
