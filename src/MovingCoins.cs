/*
 * Fills a 7 by 8 grid of coin copies, 56 in all, as children, and drifts the parent diagonally in
 * a loop.
 */
using UnityEngine;

public class MovingCoins : MonoBehaviour
{
    private const int coinDistance = 400;
    private const int rowCount = 7;
    private const int columnCount = 8;
    public GameObject coinPrefab;

    void Awake()
    {
    	{
    		var coin = default(GameObject);
    		var iterator = 0;
    		for (; iterator < rowCount; iterator++)
    		{
    			for (var iterator2 = 0; iterator2 < columnCount; iterator2++)
    			{
    				coin = Instantiate(coinPrefab);
    				// Each row sits 200 lower and 200 further left, so the grid slants. With
    				// worldPositionStays false, these values become local positions.
    				coin.transform.position = new Vector3(-960f - (200f * iterator) + (coinDistance * iterator2), 540 - (200f * iterator), 0f);
    				coin.transform.SetParent(transform, false);
    			}
    		}
    	}
    }

    void Update()
    {
    	transform.position += new Vector3(0.03f, 0.03f, 0f);
    	// Once y reaches 2, the parent jumps back 2 on both axes, so it stays near its start.
    	if (transform.position.y >= 2) {
    		transform.position -= new Vector3(2, 2, 0f);
    	}
    }
}
