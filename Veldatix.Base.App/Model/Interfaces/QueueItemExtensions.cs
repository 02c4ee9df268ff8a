/*
 * Extension helpers for IQueueItem: matching a command by name, detecting end-of-transaction
 * items, and scheduling retries with an exponential back-off through NextTry.
 */
using System;
using System.Text.RegularExpressions;
using Veldatix.Base.App.Model.Enums;

namespace Veldatix.Base.App.Model.Interfaces
{
    public static class QueueItemExtensions
    {
        private const string _transactionPattern = @"EndOf\S*Transaction";

        public static bool IsMatch(this IQueueItem queueItem, QueueCommand command)
        {
            return queueItem.Command == command.Name;
        }

        public static bool IsMatch(this IQueueItem queueItem, string command)
        {
            return queueItem.Command == command;
        }
        
        public static bool IsEot(this IQueueItem item)
        {
            // Eot is checked first; otherwise a RelatedEntityName such as "EndOfOrderTransaction"
            // or "endoftransaction" matches, ignoring case.
            return item.Command == BaseQueueCommands.Eot.ToString()
                || Regex.Match(item.RelatedEntityName, _transactionPattern, RegexOptions.IgnoreCase).Success;
        }

        public static bool IsWaitingForNextTry(this IQueueItem item)
        {
            // A null NextTry makes the lifted comparison false, so the item is not waiting.
            return item.NextTry?.CompareTo(DateTime.Now) > 0;
        }

        public static void NextTryCalculation(this IQueueItem item)
        {
            // The delay is 15·2^(ErrorCount−1) seconds: ErrorCount 1 gives 15 s, 3 gives 60 s, and
            // 0 gives 7.5 s.
            item.NextTry = DateTime.Now.AddSeconds(Math.Pow(2, item.ErrorCount - 1) * 15);
        }
    }
}
