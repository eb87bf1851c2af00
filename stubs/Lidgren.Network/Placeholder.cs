// Stand-in for Lidgren.Network: see the README's section on stubs/.
