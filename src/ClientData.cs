/*
 * Declares four delegate signatures nested in generic Delegate<T>, from no arguments up to T and
 * two ints, plus an action-state enum.
 */
using System;
using System.Security.Cryptography;


//防止委托生成过多
public class Delegate<T>
{
    public delegate void Delegate0();
    public delegate void Delegate1(T par1);
    public delegate void Delegate2(T par1, int par2);
    public delegate void Delegate3(T par1, int par2, int par3);

}

public enum EActionStateType
{
    EAST_None,
    EAST_Move,
    EAST_Fight,
    EAST_Fight_City,
    EAST_Stay,
}
