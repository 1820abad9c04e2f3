/*
 * Picks distinct random spawn points for crackers on a 6 by 6 grid placed relative to an
 * orthographic camera. Setup derives the spacing and edges once from the orthographic size alone;
 * CrackerPoints calls it on first use, draws cells until it has enough that have not been used,
 * and shifts each one by the camera's current position.
 */
using UnityEngine;
public class CrackerUtility
{
    public int noOfCracker = 5;
    private bool isInit;

    private float orthographicSize;
    private Transform cameraTransform;

    private float xDivision;
    private float yDivision;

    private float offsetY = -250f;

    private float bottomEdgeDistance;
    private float leftEdgeDistance;

    public void Setup(Camera orthoCamera)
    {
        orthographicSize = orthoCamera.orthographicSize;
        cameraTransform = orthoCamera.transform;


        float height = orthographicSize * 2 * 0.34f; //34% area for cracker to spawn
        float width = ((orthographicSize / 3) * 4) * 0.7f; //70% area for cracker to spawn

        // Five divisions give six grid lines, 0..5 from Random.Range(0, 6). With size 500: height
        // 340, width about 466.7, so x runs from -233.3 to 233.3 and y from -90 to 250 around the
        // camera (bottom edge 340 - 250 = 90).
        xDivision = width / 5;
        yDivision = height / 5;

        leftEdgeDistance = width / 2;
        bottomEdgeDistance = height + offsetY;
        isInit = true;
    }

    public Vector3[] CrackerPoints(Camera orthoCamera, int crackerNo)
    {
        if (!isInit)
        {
            Setup(orthoCamera);
        }
        // Entries start off the grid at (-1, -1), so only cells already picked count as used.
        // crackerNo must therefore be 36 or less, or the loop never ends.
        var usedPoints = new Vector2[crackerNo];
        for (int i = 0; i < crackerNo; i++)
        {
            usedPoints[i] = new Vector2(-1, -1);
        }
        var crackerPoints = new Vector3[crackerNo];


        bool isUsed;
        int count = 0;

        int index = 0;
        while (index < crackerNo)
        {
            Vector2 randPos = new Vector2(Random.Range(0, 6), Random.Range(0, 6));

            isUsed = ArrayExtensions.Contains(usedPoints, randPos);
            if (!isUsed)
            {
                usedPoints[index] = randPos;
                // Column 0 sits on the left edge and column 5 on the right, because
                // leftEdgeDistance is half the width.
                crackerPoints[index] = new Vector3((randPos.x * xDivision) - leftEdgeDistance + cameraTransform.position.x, (randPos.y * yDivision) - bottomEdgeDistance + cameraTransform.position.y, 0);
                index++;
            }
            count++;
        }

        return crackerPoints;
    }
}
