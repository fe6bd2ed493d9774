/*
 * An empty singleton; any behaviour comes from the Singleton base.
 */
using UnityEngine;

public class GameManager2 : Singleton<GameManager2>
{
}
