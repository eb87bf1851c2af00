// Stand-in for Steamworks: see the README's section on stubs/.
