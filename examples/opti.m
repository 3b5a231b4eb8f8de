% Example optimisation method for Optimisation > Run Matlab (run as "matlab -batch opti" in
% the optimisation folder). FormulaGUI writes the current parameter set to DesignStart.dat
% there (parameter-file format, with the data path and the loaded target file); the method
% writes its result to DesignTarget.dat in the same format, and FormulaGUI takes back the
% values of the fitted rows (fit flag 2). This example only scales each fitted value by 1.1:
% put your own optimiser in its place.
t = regexp(fileread('DesignStart.dat'), '\r?\n', 'split');
fid = fopen('DesignTarget.dat', 'w');
for k = 1:numel(t)
    w = strsplit(strtrim(t{k}));
    if numel(w) == 3 && ~strcmp(w{1}, 'title') && strcmp(w{3}, '2')
        t{k} = sprintf('%s %.10g %s', w{1}, 1.1 * str2double(w{2}), w{3});
    end
    fprintf(fid, '%s\n', t{k});
end
fclose(fid);
