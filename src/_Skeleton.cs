// Trial only: empty placeholders for the classes not written yet; each goes when its class is written.
