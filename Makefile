# Builds the program and its native stand-in into bin/, runs the tests under Xvfb, starts the
# program. `make test` builds everything and runs all tests; `make run` starts the program.
NUGET ?= $(HOME)/.nuget/packages
XUNIT = $(NUGET)/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
export LANG = de_DE.UTF-8

all: bin/FormulaGUI.exe bin/libwinstubs.so bin/GUI.chm

# flock keeps builds and test runs of several developers on one machine apart.
LOCK = flock /tmp/formulagui.lock

bin/FormulaGUI.exe: FORCE
	$(LOCK) dotnet build src/FormulaGUI.csproj -o bin

bin/libwinstubs.so: stubs/winstubs.c
	mkdir -p bin
	gcc -shared -fPIC -O2 -o $@ $< -Wl,--no-as-needed -lGLU -lGL -lX11

# The help file that Help > Open Help shows, compiled by Free Pascal's chmcmd.
bin/GUI.chm: help/GUI.hhp help/index.html
	mkdir -p bin
	cd help && chmcmd GUI.hhp >/dev/null && mv GUI.chm ../bin/GUI.chm

test: all
	$(LOCK) sh -c 'dotnet build tests/FormulaGUI.Tests/FormulaGUI.Tests.csproj -o tests/bin && \
	  cp bin/libwinstubs.so bin/GUI.chm tests/bin/ && cd tests/bin && \
	  xvfb-run -a -s "-screen 0 1400x1000x24" mono $(XUNIT) FormulaGUI.Tests.dll -noshadow -xml results.xml $(TESTARGS)'

run: all
	cd bin && PATH="$(CURDIR)/stubs:$$PATH" MONO_HELP_VIEWER=xchm mono FormulaGUI.exe

FORCE:
.PHONY: all test run FORCE
