// Example optimisation method for Optimisation > Run Scilab (scilab-cli, run in the
// optimisation folder). FormulaGUI writes the current parameter set to DesignStart.dat there
// (parameter-file format, with the data path and the loaded target file); the method writes
// its result to DesignTarget.dat in the same format, and FormulaGUI takes back the values of
// the fitted rows (fit flag 2). This example only scales each fitted value by 1.1: put your
// own optimiser in its place.
t = mgetl("DesignStart.dat");
for k = 1:size(t, "*")
    w = tokens(t(k));
    if size(w, "*") == 3 & w(1) <> "title" & w(3) == "2" then
        t(k) = msprintf("%s %.10g %s", w(1), 1.1 * strtod(w(2)), w(3));
    end
end
mputl(t, "DesignTarget.dat");
