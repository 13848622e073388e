[Option]
ICBody = Nx13FM52A
Client = Quaneno
