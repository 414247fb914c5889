/*
 * Runs three simulated opponents locally. Start creates them with one shared starting timestamp.
 * Every frame, Update checks each robot against Time.realtimeSinceStartup and passes any robot
 * that acted to battlePerformer.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnlineBatterServer : MonoBehaviour
{
    [SerializeField]
    private BattlePerformer battlePerformer;

    private List<OnlineBatterRobot> robots;

    void Start()
    {
        InitRobots();
    }

    private void InitRobots()
    {
        robots = new List<OnlineBatterRobot>();
        // realtimeSinceStartup ignores time scale, and Update checks the robots against the same
        // clock.
        float timeStamp = Time.realtimeSinceStartup;
        robots.Add(new OnlineBatterRobot(0, timeStamp));
        robots.Add(new OnlineBatterRobot(1, timeStamp));
        robots.Add(new OnlineBatterRobot(2, timeStamp));
    }

    void Update()
    {
        ReceiveRobotMessage();
    }

    private void ReceiveRobotMessage()
    {
        for (int i = 0; i < robots.Count; i++)
        {
            if (robots[i].Seek(Time.realtimeSinceStartup))
            {
                battlePerformer.RobotAction(robots[i]);
            }
        }
    }
}
