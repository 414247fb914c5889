/*
 * Simulates an opponent that scores matches at random intervals. Each Seek call compares its
 * timestamp with the last action; once operationInterval has passed, MatchedCount grows and a new
 * interval between 3 and 5 seconds is drawn from that timestamp.
 */
using UnityEngine;

public class OnlineBatterRobot
{
    public int MatchedCount { get; private set; }
    public int Order { get; private set; }

    private float minInterval = 3f;
    private float maxInterval = 5f;

    private float operationInterval;
    private float lastOperationTimeStamp;

    public OnlineBatterRobot(int order, float timeStamp)
    {
        Order = order;
        RefreshOperationInterval(timeStamp);
    }

    public bool Seek(float timeStamp)
    {
        if (timeStamp - lastOperationTimeStamp >= operationInterval)
        {
            PreformOperation(timeStamp);
            return true;
        }
        return false;
    }

    //执行操作
    private void PreformOperation(float timeStamp)
    {
        MatchedCount++;
        RefreshOperationInterval(timeStamp);
    }

    private void RefreshOperationInterval(float timeStamp)
    {
        lastOperationTimeStamp = timeStamp;
        // Float Random.Range includes both ends, so an interval can be anywhere from 3 to 5
        // seconds.
        operationInterval = UnityEngine.Random.Range(minInterval, maxInterval);
    }
}
