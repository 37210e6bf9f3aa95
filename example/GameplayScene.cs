public static class GameplayScene { public static void Build(string[] args) { } }
