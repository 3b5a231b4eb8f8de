# Test method: DesignTarget.dat is DesignStart.dat with the second fitted row's value times 1.5
# and the first unfitted row's value plus 1 (which the run must not take).
LC_ALL=C awk -v CONVFMT=%.17g 'NF == 3 && $1 != "title" {
	if ($3 != 0 && ++fitted == 2) $2 = $2 * 1.5
	if ($3 == 0 && ++other == 1) $2 = $2 + 1
} { print }' DesignStart.dat > DesignTarget.dat
