public static class PaymentScene { public static void Build(string[] args) { } }
