using UnityEngine;

public class Rotstion : MonoBehaviour {

	// Use this for initialization
	void Start () {
        gameObject.transform.Rotate(new Vector3(0, 0, -rotationvalue));
        iTween.RotateTo(gameObject, iTween.Hash("z", rotationvalue, "time", time, "looptype", "pingpong", "easetype", iTween.EaseType.linear));
    }
    public float rotationvalue;
    public float time=0.5f;
    // Update is called once per frame
    void Update () {
		
	}
}
