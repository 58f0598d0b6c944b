/*
 * Keeps one static, bounded undo/redo history of BaseCommand objects, plus a cursor node for the
 * command the next undo reverts. ForwardCommand appends through AddNode, which drops the commands
 * past the cursor and the oldest ones over the cap, reporting each through
 * CommandEvent.RemoveLinkEvent. RevokeCommand reverts the cursor command and steps back, while
 * RecoveryCommand steps forward and re-applies. Undo and redo are ignored until
 * DownAssetController.isOver is true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CollectCommandManager
{
    public static LinkedList<BaseCommand> linkedListCommand = new LinkedList<BaseCommand>();

    /// <summary>
    /// Cursor: the command the next undo reverts; null once everything is undone or nothing is
    /// recorded.
    /// </summary>
    private static LinkedListNode<BaseCommand> currRevokeNode;

    /// <summary>
    /// Set by an undo, and cleared by a new command or when redo reaches the last node.
    /// </summary>
    private static bool canRecovery = false;

    /// <summary>
    /// Cap on history length; AddNode trims from the front to stay within it.
    /// </summary>
    public static int maxCommandCout = 16;

    public static int curnodenum = 0;

    public static LinkedListNode<BaseCommand> CurNode
    {
        get => currRevokeNode;
        set => currRevokeNode = value;
    }
    private static void AddNode(BaseCommand commandNode)
    {
        if (currRevokeNode != null)
        {
            // Drops the redo branch, newest first: with A,B,C,D and the cursor on B, D then C are
            // removed before the new command is appended.
            while (currRevokeNode != linkedListCommand.Last)
            {
                //执行移除操作
                BaseCommand tempNode = linkedListCommand.Last.Value;
                linkedListCommand.RemoveLast();
                CommandEvent.InvokeRemoveLinkEvent(tempNode);
            }
        }
        else
        {
            // A null cursor means every command was undone, so all of them are discarded, without
            // RemoveLinkEvent.
            linkedListCommand.Clear();
        }

        //其实每次多移除一个空间，空出来的空间为了方便插入
        if (linkedListCommand.Count >= maxCommandCout)
        {
            int curLinkCount = linkedListCommand.Count;
            // Removes Count - max + 1 of the oldest entries, leaving room for one: at 16 of 16,
            // one goes and the new command makes 16 again.
            for (int i = 0; i < curLinkCount - maxCommandCout + 1; i++)
            {
                BaseCommand tempNode = linkedListCommand.First.Value;
                linkedListCommand.RemoveFirst();
                CommandEvent.InvokeRemoveLinkEvent(tempNode);
            }
        }

        //这样写是为了防止将该命令插入到第二个点上面去
        if (linkedListCommand.Count <= 0)
        {
            linkedListCommand.AddFirst(commandNode);
        }
        else
        {
            linkedListCommand.AddLast(commandNode);
        }

        currRevokeNode = linkedListCommand.Last;
        canRecovery = false;
        curnodenum++;
    }

    /// <summary>
    /// 操作触发
    /// </summary>
    /// <param name="command"></param>
    public static void ForwardCommand(BaseCommand command)
    {
        //注册撤销命令
        AddNode(command);
    }
    /// <summary>
    /// 撤销
    /// </summary>
    public static void RevokeCommand()
    {
        if (!DownAssetController.isOver)
            return;

        if (linkedListCommand.Count > 0)
        {
            if (currRevokeNode != null)
            {
                // The cursor command is reverted before stepping back; at the first node Previous
                // is null, so a further undo is a no-op.
                currRevokeNode.Value.Revoke();
                currRevokeNode = currRevokeNode.Previous;

                canRecovery = true;
            }
            else
            {
                return;
            }
        }
    }
    /// <summary>
    /// 恢复
    /// </summary>
    public static void RecoveryCommand()
    {
        if (!DownAssetController.isOver)
            return;

        if (!canRecovery) return;
        if (linkedListCommand.Count > 0)
        {
            if (currRevokeNode != null)
            {
                currRevokeNode = currRevokeNode.Next;
                currRevokeNode.Value.Recovery();
            }
            else
            {
                // After everything has been undone the cursor is null, so redo restarts at the
                // first command.
                currRevokeNode = linkedListCommand.First;
                currRevokeNode.Value.Recovery();
            }

            if (currRevokeNode.Next == null)
                canRecovery = false;
        }
        else
        {
            canRecovery = false;
        }
    }

    public static void Clear()
    {
        currRevokeNode = null;
        if (linkedListCommand.Count > 0)
        {
            linkedListCommand.Clear();
        }
    }

    /// <summary>
    /// 确认进入新项目清空撤销重下
    /// </summary>
    public static void RemoveAllFunitureCommand()
    {
        var currCommand = currRevokeNode;
    }
}

public class CommandEvent
{

    public static event RevokeDelegate RevokeEvnet;//撤销事件

    public static event RecoveryDelegate RecoveryEvnet;//恢复事件

    public static event RemoveLinkDelegate RemoveLinkEvent;//移除事件

    public static void InvokeRevokeEvnet() => RevokeEvnet?.Invoke();

    public static void InvokeRecoveryEvnet() => RecoveryEvnet?.Invoke();

    public static void InvokeRemoveLinkEvent(BaseCommand baseCommand) => RemoveLinkEvent?.Invoke(baseCommand);

}
