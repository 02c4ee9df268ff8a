/*
 * Decides which checklist copy lines are visible, based on conditions on other lines' values. Init
 * stores the lines and loads the dependency records those lines own. It then evaluates every
 * dependency's condition against its source line, and sets the initial visibilities without
 * raising events. After a line's value changes, a caller re-evaluates that line with
 * UpdateMeetsDependencyConditions and then calls UpdateVisibilities. UpdateVisibilities reads only
 * the cached MeetsDependencyCondition flags and publishes an event for each line whose visibility
 * flipped. Both lists are shared state set by Init, so the other public methods need Init to have
 * run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Events;

namespace Veldatix.Torvalix.App.BusinessLogic.Other
{
    public class ChecklistDependencyMgt : IChecklistDependencyMgt
    {
        private readonly IChecklistCopyLineRepository _checklistCopyLineRepository;
        private readonly IChecklistCopyLineDependencyRepository _checklistCopyLineDependencyRepository;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// The lines passed to Init. GetInitalized returns this list unchanged, and
        /// UpdateVisibilities walks it.
        /// </summary>
        private IList<ChecklistCopyLine> _checklistCopyLines;
        /// <summary>
        /// The dependency records whose ChecklistCopyLineId is one of the initialized lines. Their
        /// MeetsDependencyCondition flags are cached here between updates.
        /// </summary>
        private IList<ChecklistCopyLineDependency> _checklistCopyLineDependencies;

        public ChecklistDependencyMgt(IChecklistCopyLineRepository checklistCopyLineRepository, IChecklistCopyLineDependencyRepository checklistCopyLineDependencyRepository, IEventAggregator eventAggregator)
        {
            _checklistCopyLineRepository = checklistCopyLineRepository;
            _checklistCopyLineDependencyRepository = checklistCopyLineDependencyRepository;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// The order matters: conditions are evaluated before visibilities because isHidden reads
        /// the cached flags. Passing false keeps this first pass from publishing events.
        /// </summary>
        public void Init(IList<ChecklistCopyLine> checklistCopyLines)
        {
            _checklistCopyLines = checklistCopyLines;
            getDependencies();
            updateMeetsDependencyConditions();
            UpdateVisibilities(false);
        }

        public IList<ChecklistCopyLine> GetInitalized()
        {
            return _checklistCopyLines;
        }

        /// <summary>
        /// Re-evaluates every loaded dependency that uses this line as its source (DependingOnId)
        /// and stores the result on that dependency. For field types other than Decimal, Date,
        /// DateTime and Option, the existing flags stay untouched.
        /// </summary>
        public void UpdateMeetsDependencyConditions(ChecklistCopyLine checklistCopyLine)
        {
            foreach (var checklistCopyLineDependency in _checklistCopyLineDependencies.Where(x => x.DependingOnId == checklistCopyLine.SystemId))
            {
                switch (checklistCopyLine.FieldType)
                {
                    case ChecklistFieldType.Decimal:
                        checklistCopyLineDependency.MeetsDependencyCondition = meetsCondition(checklistCopyLine.NumericValue, checklistCopyLineDependency.DependencyConditionNumeric1, checklistCopyLineDependency.DependencyConditionNumeric2, checklistCopyLineDependency.DependencyConditionOperator);
                        break;
                    case ChecklistFieldType.Date:
                        checklistCopyLineDependency.MeetsDependencyCondition = meetsCondition(checklistCopyLine.DateValue, checklistCopyLineDependency.DependencyConditionDate1, checklistCopyLineDependency.DependencyConditionDate2, checklistCopyLineDependency.DependencyConditionOperator);
                        break;
                    case ChecklistFieldType.DateTime:
                        checklistCopyLineDependency.MeetsDependencyCondition = meetsCondition(checklistCopyLine.DateTimeValue, checklistCopyLineDependency.DependencyConditionDateTime1, checklistCopyLineDependency.DependencyConditionDateTime2, checklistCopyLineDependency.DependencyConditionOperator);
                        break;
                    case ChecklistFieldType.Option:
                        // Option codes are compared as strings through the non-nullable overload.
                        // The dependency's OptionValueCode serves as both bounds, so, for example,
                        // "=" is true when the line's code equals the dependency's code.
                        checklistCopyLineDependency.MeetsDependencyCondition = meetsCondition(checklistCopyLine.OptionValueCode, checklistCopyLineDependency.OptionValueCode, checklistCopyLineDependency.OptionValueCode, checklistCopyLineDependency.DependencyConditionOperator);
                        break;
                }
            }
        }

        /// <summary>
        /// Recomputes visibility for every initialized line from the cached flags. IsVisible is
        /// written only for lines whose visibility actually changes, and only those lines publish
        /// an event carrying their SystemId.
        /// </summary>
        public void UpdateVisibilities(bool raiseEvent = true)
        {
            foreach (var checklistCopyLine in _checklistCopyLines)
            {
                var newVisibility = !isHidden(checklistCopyLine);
                if (newVisibility != checklistCopyLine.IsVisible)
                {
                    checklistCopyLine.IsVisible = newVisibility;
                    if (raiseEvent)
                    {
                        _eventAggregator.GetEvent<Interface.Messages.ChecklistCopyLineVisibilityChanged>().Publish(checklistCopyLine.SystemId);
                    }
                }
            }
        }

        private void getDependencies()
        {
            // Builds the id set of the initialized lines, so that the lookup by
            // ChecklistCopyLineId returns the dependencies belonging to these lines.
            var checklistCopyLineIds = _checklistCopyLines.Select(x => x.SystemId).ToHashSet_();
            _checklistCopyLineDependencies = _checklistCopyLineDependencyRepository.FindSetByField<ChecklistCopyLineDependency, Guid?>("ChecklistCopyLineId", checklistCopyLineIds);
        }

        private void updateMeetsDependencyConditions()
        {
            foreach (var checklistCopyLine in _checklistCopyLines)
            {
                UpdateMeetsDependencyConditions(checklistCopyLine);
            }
        }

        /// <summary>
        /// Splits a line's dependencies into two groups. A dependency with IgnoreOthers that
        /// currently meets its condition goes into the OR group and makes orResult true on its own;
        /// one with IgnoreOthers that fails is left out entirely. Every dependency without
        /// IgnoreOthers goes into the AND group, and andResult stays true only if all of them meet
        /// their conditions. hasDependencies tells whether the line owns any dependency at all.
        /// </summary>
        private void meetsDependencyConditions(ChecklistCopyLine checklistCopyLine, out IList<Guid?> orDependingOnLineIds, out IList<Guid?> andDependingOnLineIds, out bool orResult, out bool andResult, out bool hasDependencies)
        {
            orDependingOnLineIds = new List<Guid?>();
            andDependingOnLineIds = new List<Guid?>();
            orResult = false;
            andResult = true;
            hasDependencies = false;
            foreach (var checklistCopyLineDependency in _checklistCopyLineDependencies.Where(x => x.ChecklistCopyLineId == checklistCopyLine.SystemId))
            {
                hasDependencies = true;
                if (checklistCopyLineDependency.MeetsDependencyCondition && checklistCopyLineDependency.IgnoreOthers)
                {
                    orDependingOnLineIds.Add(checklistCopyLineDependency.DependingOnId);
                    orResult = true;
                }

                if (!checklistCopyLineDependency.IgnoreOthers)
                {
                    andDependingOnLineIds.Add(checklistCopyLineDependency.DependingOnId);
                    andResult = andResult && checklistCopyLineDependency.MeetsDependencyCondition;
                }
            }
            // An empty AND group would leave andResult at its initial true, so it is forced to
            // false. Otherwise a line with only IgnoreOthers dependencies would count as
            // satisfying its AND conditions.
            if (!andDependingOnLineIds.Any())
            {
                andResult = false;
            }
        }

        /// <summary>
        /// Returns whether a line should be hidden. Lines with effect None, and lines without
        /// dependencies, stay visible.
        /// </summary>
        private bool isHidden(ChecklistCopyLine checklistCopyLine)
        {
            if (checklistCopyLine.DependencyEffect == DependencyEffectType.None)
            {
                return false;
            }

            meetsDependencyConditions(checklistCopyLine, out var orDependingOnLineIds, out var andDependingOnLineIds, out var orResult, out var andResult, out var hasDependencies);
            if (!hasDependencies)
            {
                return false;
            }
            // This is the early decision. With effect All, the line is hidden when neither group
            // is satisfied; with effect Any, it is hidden when either group is. Example: effect
            // All, a single failing AND dependency and no OR dependency give orResult false and
            // andResult false, so the line is hidden.
            if (checklistCopyLine.DependencyEffect == DependencyEffectType.All && !orResult && !andResult ||
                checklistCopyLine.DependencyEffect == DependencyEffectType.Any && (orResult || andResult))
            {
                return true;
            }
            // A satisfied OR group keeps the line visible as soon as one of its source lines is
            // visible itself, checked recursively through the repository. If every source is
            // hidden, the line is hidden unless the AND group also holds.
            if (orResult)
            {
                foreach (var dependingOnLineId in orDependingOnLineIds)
                {
                    var dependingOnLine = _checklistCopyLineRepository.GetById(dependingOnLineId);
                    if (!isHidden(dependingOnLine))
                    {
                        return false;
                    }
                }
                if (!andResult)
                {
                    return true;
                }
            }
            // A satisfied AND group still hides the line when any of its source lines is hidden,
            // so hiding spreads down a chain of AND dependencies.
            if (andResult)
            {
                foreach (var dependingOnLineId in andDependingOnLineIds)
                {
                    var dependingOnLine = _checklistCopyLineRepository.GetById(dependingOnLineId);
                    if (isHidden(dependingOnLine))
                    {
                        return true;
                    }
                }
            }
            // This point is reached when the sources of the satisfied groups are visible, or, for
            // example, when effect Any found neither group satisfied.
            return false;
        }

        /// <summary>
        /// Nullable entry point for Decimal, Date and DateTime values. A missing line value
        /// satisfies only "&lt;&gt;". For any operator other than "..", value1 is replaced by
        /// default(T), so only value2 is needed. A null value2, or a null value1 with "..", throws
        /// ArgumentNullException.
        /// </summary>
        private bool meetsCondition<T>(T? value, T? value1, T? value2, string dependencyConditionOperator)
            where T : struct, IComparable<T>
        {
            if (dependencyConditionOperator != "..")
            {
                value1 = default(T);
            }
            if (value == null)
            {
                return dependencyConditionOperator == "<>";
            }
            if (value1 == null)
            {
                throw new ArgumentNullException(nameof(value1));
            }
            if (value2 == null)
            {
                throw new ArgumentNullException(nameof(value2));
            }
            return meetsCondition(value.Value, value1.Value, value2.Value, dependencyConditionOperator);
        }

        /// <summary>
        /// The single-bound operators compare value with value2, while ".." is an inclusive range
        /// from value1 to value2. Example: value 5 with "..", value1 2 and value2 8 gives 5 &gt;= 2
        /// and 5 &lt;= 8, so the result is true; with "&gt;" and value2 5 the result is false. Any
        /// operator outside these seven throws.
        /// </summary>
        private bool meetsCondition<T>(T value, T value1, T value2, string dependencyConditionOperator)
            where T : IComparable<T>
        {
            switch (dependencyConditionOperator)
            {
                case "<>":
                    return value.CompareTo(value2) != 0;
                case "<=":
                    return value.CompareTo(value2) <= 0;
                case ">=":
                    return value.CompareTo(value2) >= 0;
                case "<":
                    return value.CompareTo(value2) < 0;
                case ">":
                    return value.CompareTo(value2) > 0;
                case "=":
                    return value.CompareTo(value2) == 0;
                case "..":
                    return value.CompareTo(value1) >= 0 && value.CompareTo(value2) <= 0;
                default:
                    throw new InvalidEnumArgumentException("Unknown dependency condition operator");
            }
        }
    }
}
