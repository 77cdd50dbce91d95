// Temporary shells: each is removed when its real class is written.
