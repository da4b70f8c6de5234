using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One stage: the walls built from MazeGraph's commands and the balls that have to leave them.
/// </summary>
public class Maze : MonoBehaviour
{
    // Each 5-level band adds 5 * ballMult balls to a stage.
    public static int ballMult = 4;

    // References
    public Pool ballsPool;
    public GameObject wallPrefab;

    private int _level;
    private List<GameObject> _walls = new List<GameObject>();
    private List<Ball> _balls = new List<Ball>();
    private float _firstBallTime;
    private float _angle;
    private float _xRotation;
    private float _targetXRotation;

    public void Init(int level, int index)
    {
        _level = level;
        _angle = 0;
        transform.position = new Vector3(0, -36 * index, 0);
        foreach (GameObject wall in _walls)
        {
            Destroy(wall);
        }
        _walls.Clear();

        // The shape turns over with the level and the stage: circle, square, triangle, hexagon. The
        // mazes grow by one step every 10 levels; minDist stays where each generator answers at
        // once, the cohort shifts included.
        MazeGraph graph = new MazeGraph();
        int growth = (level - 1) / 10;
        List<BuildCommand> commands;
        switch ((level - 1 + index) % 4)
        {
            case 0:
                commands = graph.GenerateBasic(4 + growth, 9 + growth, true, 20, true);
                break;
            case 1:
                commands = graph.GenerateSquare(7 + growth, 3, true, 6, true);
                break;
            case 2:
                commands = graph.GenerateTriangle(7 + growth, true, 12, true);
                break;
            default:
                commands = graph.GenerateHexa(7 + growth, true, 15, true);
                break;
        }

        foreach (BuildCommand command in commands)
        {
            if (command.type == 1)
            {
                // An arc whose end lies below its start crosses 0 degrees.
                float to = command.angle2 < command.angle1 ? command.angle2 + 360 : command.angle2;
                int pieces = Mathf.CeilToInt((to - command.angle1) / 10);
                for (int i = 0; i < pieces; i++)
                {
                    AddWall(Polar(command.radius, command.angle1 + (to - command.angle1) * i / pieces),
                        Polar(command.radius, command.angle1 + (to - command.angle1) * (i + 1) / pieces));
                }
            }
            else if (command.type == 2)
            {
                AddWall(Polar(command.radius1, command.angle), Polar(command.radius2, command.angle));
            }
            else
            {
                AddWall(command.point1, command.point2);
            }
        }
    }

    private Vector2 Polar(float radius, float angle)
    {
        return new Vector2(radius * Mathf.Cos(angle * Mathf.Deg2Rad), radius * Mathf.Sin(angle * Mathf.Deg2Rad));
    }

    /// <summary>
    /// A wall piece centred on the stretch from a to b, turned along it and as long as it.
    /// </summary>
    private void AddWall(Vector2 a, Vector2 b)
    {
        GameObject wall = Instantiate(wallPrefab, transform);
        float dx = b.x - a.x;
        float dy = b.y - a.y;
        wall.transform.localPosition = new Vector3((a.x + b.x) / 2, (a.y + b.y) / 2, 0);
        wall.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Atan2(dy, dx) * Mathf.Rad2Deg);
        wall.transform.localScale = new Vector3(Mathf.Sqrt(dx * dx + dy * dy), wall.transform.localScale.y, wall.transform.localScale.z);
        wall.GetComponent<MeshRenderer>().material.color = GameMgr.mazeColor;
        _walls.Add(wall);
    }

    /// <summary>
    /// Places the stage's balls within 2 units of its centre: 10, and 5 * ballMult more for each
    /// 5-level band.
    /// </summary>
    public void GenerateBalls()
    {
        CleanBalls();
        for (int i = 0; i < 10 + (_level - 1) / 5 * 5 * ballMult; i++)
        {
            Ball ball = (Ball)ballsPool.GetPart();
            ball.Init();
            ball.SetColor(GameMgr.ballColor);
            Vector2 offset = Polar(Random.Range(0f, 2f), Random.Range(0f, 360f));
            ball.transform.position = transform.position + new Vector3(offset.x, offset.y, 0);
            _balls.Add(ball);
        }
        _firstBallTime = -1;
    }

    void Update()
    {
        _xRotation = Mathf.MoveTowards(_xRotation, _targetXRotation, 150 * Time.deltaTime);
        ApplyRotation();
        if (_firstBallTime < 0 && _balls.Exists(HasLeft))
        {
            _firstBallTime = Time.time;
        }
    }

    /// <summary>
    /// A ball has left once it is more than 20 units below the centre, the line CheckPerfect uses.
    /// </summary>
    private bool HasLeft(Ball ball)
    {
        return ball.transform.position.y <= transform.position.y - 20;
    }

    public bool IsActive()
    {
        return !_balls.TrueForAll(HasLeft);
    }

    public void HandleDelta(float delta)
    {
        _angle -= delta;
        ApplyRotation();
    }

    public void SetTargetXRotation(float angle, bool immediate)
    {
        _targetXRotation = angle;
        if (immediate)
        {
            _xRotation = angle;
            ApplyRotation();
        }
    }

    private void ApplyRotation()
    {
        transform.rotation = Quaternion.Euler(_xRotation, 0, _angle);
    }

    public float GetFirstBallTime()
    {
        return _firstBallTime;
    }

    public float GetPerfectMultiplier()
    {
        return _balls.Count / 10f;
    }

    public void CleanBalls()
    {
        _balls.Clear();
    }

    public void TurnCollider(bool isOn)
    {
        foreach (GameObject wall in _walls)
        {
            wall.GetComponent<Collider>().enabled = isOn;
        }
    }
}
