/*
 * Reaches into Game1 by reflection to read, write and call its private static and instance
 * members, and its nested types. Type names are looked up as types nested in Game1; a null name
 * means Game1 itself. Boards lists the game's open boards, and Board and GameBoard pick one from
 * that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace FishieVsNORSAZA.Tests
{
    /// <summary>Reads and sets the game's own state, which it keeps in private static fields.</summary>
    static class Peek
    {
        /// <summary>
        /// Covers public and private members, both static and instance.
        /// </summary>
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        /// <summary>
        /// A literal null picks the string overloads below, string being more specific than object,
        /// so Get(null, field) and Set(null, field, value) reach Game1's own static fields.
        /// </summary>
        public static Type Type(string name) => name == null ? typeof(Game1) : typeof(Game1).GetNestedType(name, All);

        /// <summary>
        /// Reads a static field, hence the null instance.
        /// </summary>
        public static object Get(string type, string field) => Type(type).GetField(field, All).GetValue(null);

        public static void Set(string type, string field, object value) => Type(type).GetField(field, All).SetValue(null, value);

        /// <summary>
        /// Looks up the field on the runtime type of the instance.
        /// </summary>
        public static object Get(object instance, string field) => instance.GetType().GetField(field, All).GetValue(instance);

        public static void Set(object instance, string field, object value) => instance.GetType().GetField(field, All).SetValue(instance, value);

        /// <summary>
        /// The overload is chosen by the runtime type of each argument, so no argument may be null.
        /// </summary>
        public static object Call(string type, string method, params object[] args) => Type(type).GetMethod(method, All, args.Select(a => a.GetType()).ToArray()).Invoke(null, args);

        public static object Call(object instance, string method, params object[] args) => instance.GetType().GetMethod(method, All, args.Select(a => a.GetType()).ToArray()).Invoke(instance, args);

        /// <summary>
        /// Copied into a new list, so enumerating the result is not affected if the game's list
        /// changes later.
        /// </summary>
        public static IEnumerable<object> Boards => ((IEnumerable)Get(null, "boards")).Cast<object>().ToList();

        /// <summary>
        /// Matches the exact type name and returns the first such board, or null.
        /// </summary>
        public static object Board(string name) => Boards.FirstOrDefault(b => b.GetType().Name == name);

        /// <summary>
        /// The demo flag tells the title's background board apart from the board a real game is
        /// played on.
        /// </summary>
        public static object GameBoard(bool demo) => Boards.FirstOrDefault(b => b.GetType().Name == "GameBoard" && (bool)Get(b, "demo") == demo);
    }
}
