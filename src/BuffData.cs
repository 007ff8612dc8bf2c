/*
 * Holds one buff's table id, grade and ending turn; equality compares only id and grade, never
 * end_turn.
 */
using System;


public class BuffData : IEquatable<BuffData>
{
    public int buffGrade;
    public int buffTid;
    public int end_turn;

    public BuffData(int _tid, int _grade, int _end_turn)
    {
        buffTid = _tid;
        buffGrade = _grade;
        end_turn = _end_turn;
    }

    public bool Equals(BuffData other)
    {
        return buffTid == other.buffTid &&
               buffGrade == other.buffGrade;
    }
}
