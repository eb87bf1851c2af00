// Stand-in for Direct3DRenderer: see the README's section on stubs/.
