// Replacement for the UnityAsync library (not served by NuGet): awaitable instructions that the frame loop resumes.
// An awaited instruction is checked once a frame, after the coroutines, and its continuation runs on the thread that
// plays frames.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UnityAsync
{
    public interface IAwaitInstruction
    {
        bool IsCompleted();
    }

    public static class Await
    {
        /// <summary>
        /// Completes once this much game time has played from now.
        /// </summary>
        public static IAwaitInstruction Seconds(float seconds)
        {
            float end = Time.time + seconds;
            return Until(() => Time.time >= end);
        }

        public static IAwaitInstruction Until(Func<bool> condition)
        {
            return new Condition(condition);
        }

        sealed class Condition : IAwaitInstruction
        {
            readonly Func<bool> condition;

            public Condition(Func<bool> condition)
            {
                this.condition = condition;
            }

            public bool IsCompleted() => condition();
        }
    }

    public static class AwaitInstructionExtensions
    {
        public static InstructionAwaiter GetAwaiter<T>(this T instruction) where T : IAwaitInstruction
        {
            return new InstructionAwaiter(instruction);
        }
    }

    public readonly struct InstructionAwaiter : INotifyCompletion
    {
        static readonly List<(IAwaitInstruction, Action)> waiting = new List<(IAwaitInstruction, Action)>();
        readonly IAwaitInstruction instruction;

        static InstructionAwaiter()
        {
            PlayerLoop.onUpdate += () =>
            {
                foreach (var entry in waiting.ToArray())
                {
                    if (entry.Item1.IsCompleted())
                    {
                        waiting.Remove(entry);
                        entry.Item2();
                    }
                }
            };
        }

        public InstructionAwaiter(IAwaitInstruction instruction)
        {
            this.instruction = instruction;
        }

        public bool IsCompleted => instruction.IsCompleted();

        public void OnCompleted(Action continuation)
        {
            waiting.Add((instruction, continuation));
        }

        /// <summary>
        /// An instruction gives no result.
        /// </summary>
        public void GetResult()
        {
        }
    }
}
