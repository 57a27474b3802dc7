@echo off
rem Switch to batch file directory
pushd "%~dp0"
{0}
set RETURN_CODE=%ERRORLEVEL%
rem Return Code Reference: {1}
popd
exit /B %RETURN_CODE%
