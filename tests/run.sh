#!/bin/bash
# Builds CppBuilder once and runs it as a user does, in fresh C++ projects.
cd "$(dirname "$0")/.." || exit 1
t=$(mktemp -d) && trap 'rm -rf "$t"' EXIT
dotnet build -v q src/CppBuilder -o "$t/bin" || exit 1
export PATH="$PWD/stubs:$PATH"
pass=0 fail=0
ok() { if eval "$1"; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL: $1"; fi; }
put() { mkdir -p "${1%/*}" && printf "$2" > "$1"; }
run() { cd "$1" && out=$("$t/bin/CppBuilder" </dev/null 2>&1); rc=$?; }

# build job: a main in src/ calls a function defined in a subfolder of src/
p="$t/my project"
put "$p/src/lib/twice.cpp" 'int twice(int x) { return 2 * x; }\n'
put "$p/src/main.cpp" '#include <cstdio>\nint twice(int);\nint main() { printf("%%d\\n", twice(21)); }\n'
run "$p"
ok '[[ $rc == 0 && $out == *src/main.cpp* && $out == *src/lib/twice.cpp* ]]'
ok '[[ $(./a.out) == 42 ]]'

# error path: all of g++'s errors for the broken file are raised
put "$t/bad/src/bad.cpp" 'int x = y;\nint z = w;\n'
run "$t/bad"
ok '[[ $rc != 0 && $out == *InvalidOperationException*src/bad.cpp:1:*error*src/bad.cpp:2:*error* ]]'

echo "$pass passed, $fail failed"
(( fail == 0 ))
