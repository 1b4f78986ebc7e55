#!/usr/bin/python3
"""Stand-in for the Modbus slave devices, on Debian's python3-pymodbus.

Answers every unit id from its own tables: coils 1,0,1,0,..., discrete inputs 0,1,0,1,...
Usage: modbus_slave.py tcp PORT   (on 127.0.0.1)
       modbus_slave.py rtu DEVICE | ascii DEVICE   (one end of a serial link)
"""
import sys
from pymodbus.datastore import ModbusSequentialDataBlock, ModbusSlaveContext, ModbusServerContext
from pymodbus.server import StartSerialServer, StartTcpServer
from pymodbus.transaction import ModbusAsciiFramer, ModbusRtuFramer


def block(values):
    return ModbusSequentialDataBlock(0, values + [0] * 200)


slave = ModbusSlaveContext(co=block([1, 0, 1]), di=block([0, 1, 0, 1]), hr=block([0]), ir=block([0]), zero_mode=True)
context = ModbusServerContext(slaves=slave, single=True)
mode, where = sys.argv[1], sys.argv[2]
if mode == "tcp":
    StartTcpServer(context=context, address=("127.0.0.1", int(where)))
else:
    framer = ModbusRtuFramer if mode == "rtu" else ModbusAsciiFramer
    StartSerialServer(context=context, framer=framer, port=where, baudrate=9600)
