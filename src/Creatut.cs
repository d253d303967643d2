/*
 * Declares a struct of four uints and an e_Dir enum whose values are single bits.
 */
using UnityEngine;

struct ABCDStruct
{
    public uint A, B, C, D;
};

enum e_Dir { UP = 1, DOWN = 2, LEFT = 4, RIGHT = 8 };
