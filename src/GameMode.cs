// An <enum> is a category to group similar things together. It's also a collection of constants.

// An <enum> can be used to store a collection of values. This means in the <GameMode> enum, we have
// the values <Offline>, <Online> and <Multiplayer>. The word <GameMode> can be thought of as
// representing a collection of values. It's also representing a type, like <int>, <float>, or
// <string>. This means if we have a variable of type <GameMode>, its value can only be one of the
// values in the <GameMode> enum.

public enum GameMode {
    /// <summary>
    /// Being first, this is 0, so an unset GameMode field or default(GameMode) is Offline.
    /// </summary>
    Offline,
    Online,
    Multiplayer
}
