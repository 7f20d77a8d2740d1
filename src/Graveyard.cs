using UnityEngine;

/// <summary>
/// Lines up captured pieces beside the board, each side in its own area.
/// </summary>
public class Graveyard : MonoBehaviour {
    public static Graveyard Instance;
    public GameObject Figure;

    Vector3 BlackPoint = new Vector3(-2, 0, 0);
    Vector3 WhitePoint = new Vector3(9, 0, 7);

    int whites;
    int blackes;
	// Use this for initialization
	void Start () {
        Instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Put(Figure f)
    {
        if (f.Player == Player.White)
        {
            PutToWhite(f);
        }
        else
        {
            PutToBlack(f);
        }
    }

    private void PutToBlack(Figure f)
    {
        Vector3 pos = new Vector3(BlackPoint.x, BlackPoint.y, BlackPoint.z);
        // Seven pieces per row: the 8th captured black piece (count 7) sits at (-3, 0, 0).
        pos += new Vector3(-(blackes / 7), 0, blackes % 7);
        GameObject figure = Instantiate(Figure, pos, Figure.transform.rotation) as GameObject;
        figure.GetComponent<FigurePart>().Figure = f;
        blackes ++;
    }

    private void PutToWhite(Figure f)
    {
        Vector3 pos = new Vector3(WhitePoint.x, WhitePoint.y, WhitePoint.z);
        // White pieces run in -z from (9, 0, 7), new rows away from the board; count 7 gives
        // (10, 0, 7).
        pos += new Vector3(whites / 7, 0, -(whites % 7));
        GameObject figure = Instantiate(Figure, pos, Figure.transform.rotation) as GameObject;
        figure.GetComponent<FigurePart>().Figure = f;
        whites ++;
    }


}
