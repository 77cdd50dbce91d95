// int32 and float32 are the guarded number types of the hero, card and boss figures: the
// anti-cheat ObscuredInt and ObscuredFloat under short names. They convert to and from int and
// float implicitly, and HashUtil fills them by ref through its ObscuredInt/ObscuredFloat overloads.
global using int32 = CodeStage.AntiCheat.ObscuredTypes.ObscuredInt;
global using float32 = CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat;
