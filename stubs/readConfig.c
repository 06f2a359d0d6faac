/* Stand-in for the device's native library readConfig.dll. */
#include <string.h>

void GetModelInfo(char *modelName, char *serialNumber)
{
    strcpy(modelName, "Stand-in device");
    strcpy(serialNumber, "STAND-IN-0001");
}
