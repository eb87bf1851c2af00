// Stand-in for ExcelLibrary: see the README's section on stubs/.
