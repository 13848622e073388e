[Option]
ICBody = NX13M54A
Client = Quaneno
