/*
 * On Start, compares each element of numList with every element, itself included, logging for each
 * ordered pair whether they match, plus the outer value.
 */
using System.Collections.Generic;
using UnityEngine;

public class try12 : MonoBehaviour
{
    public List<int> numList;
    // Start is called before the first frame update
    void Start()
    {
        CheckUniqueNum();
    }

    public void CheckUniqueNum()
    {
        int numListCount = numList.Count;
        if (numListCount == 0)
        {
            return;
        }
        int countLoop = numListCount*numListCount;
        int numIndex = countLoop % numListCount;
        int i = 0;
        for (int j = 0; j < countLoop; j++)
        {
            // j / n picks the outer index while i wraps from 0 to n-1; with n = 3, j = 4 pairs
            // index 1 with index 1.
            numIndex = j / numListCount;
            if (i < numListCount)
            {
                Debug.Log("metch " +(numList[numIndex] == numList[i]? "true " : "false ")+ numList[numIndex]);

                i++;
                if (i >= numListCount)
                {
                    i = 0;
                }
            }
        }
    }
}
