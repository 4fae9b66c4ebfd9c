/*
 * Holds an integer trigger position with its string arguments; PosString prints the position.
 */
using UnityEngine;

public struct FilterInfo
{
    public FilterInfo(int pos, string[] data)
    {
        this.pos = pos;
        this.data = data;
    }

    public int pos { get; }
    public string[] data { get; }

    public string PosString() => string.Format("{0}", pos);
}
