// Lets the files in the global namespace see the classes of namespace AIWar.
global using AIWar;
