/*
 * Holds inspector references for a tutorial scene: players, enemies, shadow container and prefab,
 * a node, target prefabs, a placeholder target, a background mover, and run and shoot target
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tutorial : MonoBehaviour
{

    [Header("Players")]
    public Player[] players;
    public Player[] enemies;

    public Transform shadows;
    public GameObject shadowPrefab;

    [Header("Node")]
    public GameObject node;

    [Header("Targets")]
    public GameObject targetPrefab;
    [Header("Targets")]
    public GameObject copyTargetPrefab;
    public Target nullTarget;

    [Header("Animation")]
    public BackgroundMover mover;

    public List<Target> runTargets = new List<Target>();
    public List<Target> shootTargets = new List<Target>();

  
}
