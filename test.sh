#!/usr/bin/env bash
# Builds everything and runs all tests.
set -e
cd "$(dirname "$0")"
dotnet test 001_JsonUtils/tests
